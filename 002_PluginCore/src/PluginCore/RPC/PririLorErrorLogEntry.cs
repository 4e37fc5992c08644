namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Error log entry.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class PririLorErrorLogEntry
    {
        /// <summary>
        /// Gets or sets tracking ID.
        /// </summary>
       public string errorTrackingID { get; set; }

        /// <summary>
        /// Gets or sets project ID.
        /// </summary>
        public int? ProjectID { get; set; }

        /// <summary>
        /// Gets or sets site rights ID.
        /// </summary>
        public int? SiteRightsID { get; set; }

        /// <summary>
        /// Gets or sets exception message.
        /// </summary>
        public string ExceptionMessage { get; set; }

        /// <summary>
        /// Gets or sets exception type.
        /// </summary>
        public string ExceptionType { get; set; }

        /// <summary>
        /// Gets or sets stack trace.
        /// </summary>
        public string StackTrace { get; set; }

        /// <summary>
        /// Gets or sets custom message.
        /// </summary>
        public string CustomMessage { get; set; }

        /// <summary>
        /// Gets or sets User message.
        /// </summary>
        public string UserMessage { get; set; }

        /// <summary>
        /// Gets or sets plugin.
        /// </summary>
        public string Plugin { get; set; }

        /// <summary>
        /// Gets or sets plugin version.
        /// </summary>
        public string PluginVersion { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the error is crital.
        /// </summary>
        public bool IsCritical { get; set; }
    }
}
