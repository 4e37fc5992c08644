/*
 * Carries one error report with exception details, optional project and site-rights IDs, custom
 * and user messages, the plugin name and version, and a criticality flag.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PririLorErrorLogEntry
    {
        /// <summary>
        /// Unque ID to track communication between backend and SharedCAD
        /// </summary>
        public string errorTrackingID { get; set; }
        private int? _projectID;
        /// <summary>
        /// Only reads and writes the backing field, with no checks. Both IDs are nullable, so an
        /// entry can be built without them.
        /// </summary>
        public int? ProjectID
        {
            get { return _projectID; }
            set { _projectID = value; }
        }
        public int? SiteRightsID { get; set; }
        public string ExceptionMessage { get; set; }
        public string ExceptionType { get; set; }
        public string StackTrace { get; set; }
        public string CustomMessage { get; set; }
        public string UserMessage { get; set; }
        public string Plugin { get; set; }
        public string PluginVersion { get; set; }
        public bool IsCritical { get; set; }
    }
}
