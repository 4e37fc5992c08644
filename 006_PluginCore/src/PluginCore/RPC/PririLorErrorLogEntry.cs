/*
 * Carries one error report: a tracking id, optional project and site rights ids, the exception's
 * message, type and stack trace, separate custom and user messages, the plugin name and version,
 * and a critical flag. All members are plain pass-through properties over private fields.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorErrorLogEntry
    {
        private string _errorTrackingID;
        /// <summary>
        /// Nullable so an entry can be built when no project or site rights id is known, keeping
        /// null distinct from zero.
        /// </summary>
        private int? _projectID;
        private int? _siteRightsID;
        private string _exceptionMessage;
        private string _exceptionType;
        private string _stackTrace;
        private string _customMessage;
        private string _userMessage;
        private string _plugin;
        private string _pluginVersion;
        /// <summary>
        /// Defaults to false, so an entry counts as non-critical unless set.
        /// </summary>
        private bool _isCritical;

        /// <summary>
        /// Spelled in lower camel case unlike its siblings, so any lookup by member name must use
        /// errorTrackingID exactly.
        /// </summary>
        public string errorTrackingID { get => _errorTrackingID; set => _errorTrackingID = value; }
        public int? ProjectID { get => _projectID; set => _projectID = value; }
        public int? SiteRightsID { get => _siteRightsID; set => _siteRightsID = value; }
        public string ExceptionMessage { get => _exceptionMessage; set => _exceptionMessage = value; }
        public string ExceptionType { get => _exceptionType; set => _exceptionType = value; }
        public string StackTrace { get => _stackTrace; set => _stackTrace = value; }
        public string CustomMessage { get => _customMessage; set => _customMessage = value; }
        public string UserMessage { get => _userMessage; set => _userMessage = value; }
        public string Plugin { get => _plugin; set => _plugin = value; }
        public string PluginVersion { get => _pluginVersion; set => _pluginVersion = value; }
        public bool IsCritical { get => _isCritical; set => _isCritical = value; }
    }
}
