/*
 * Carries one error report: a tracking identifier, optional project and site-rights context,
 * exception details, custom and user messages, plugin name and version, and a criticality flag.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PririLorErrorLogEntry
    {
        public string errorTrackingID
        {
            get; 
            set; 
        }

        /// <summary>
        /// Nullable, so a missing project or site-rights ID is null rather than zero.
        /// </summary>
        public int? ProjectID
        {
            get;
            set;
        }
        public int? SiteRightsID
        {
            get;
            set;
        }
        public string ExceptionMessage
        {
            get; 
            set;
        }
        public string ExceptionType
        {
            get; 
            set;
        }
        public string StackTrace
        {
            get; 
            set;
        }
        public string CustomMessage
        {
            get; 
            set;
        }
        public string UserMessage
        {
            get; 
            set;
        }
        public string Plugin
        {
            get; 
            set;
        }
        public string PluginVersion
        {
            get; 
            set;
        }
        /// <summary>
        /// A bool, so it reads false when never set.
        /// </summary>
        public bool IsCritical
        {
            get; 
            set;
        }
        
    }
}
