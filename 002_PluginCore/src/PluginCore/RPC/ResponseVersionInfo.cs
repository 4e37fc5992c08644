using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// A type that wraps the response of a version check. 
    /// </summary>
    [ComVisible(false)]
    public class ResponseVersionInfo
    {
        /// <summary>
        /// A boolean flag that identifies whether the current version is valid.
        /// </summary>
        public Boolean VersionValid
        {
            // Set independently of NewVersionAvailable, so both flags can be true at once.
            get;
            set;
        }

        /// <summary>
        /// A boolean flag that indicates whether a new version is available.
        /// </summary>
        public Boolean NewVersionAvailable
        {
            get;
            set;
        }

        /// <summary>
        ///  Return the extra information from the remote server, which is a string representation of extra integration related information.
        /// </summary>
        public String ExtraInformation
        {
            // Free-form text passed through as received; may be null.
            get;
            set;
        }
    }
}
