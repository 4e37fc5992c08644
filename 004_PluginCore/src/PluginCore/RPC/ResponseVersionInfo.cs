/*
 * Reports the outcome of a version check: whether the version is valid, whether a newer one
 * exists, and free-form extra text.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ResponseVersionInfo
    {
        /// <summary>
        /// Both flags default to false, so an empty response reads as "invalid, nothing newer".
        /// </summary>
        private bool versionValid;

        public bool VersionValid
        {
            get { return versionValid; }
            set { versionValid = value; }
        }

        private bool newVersionAvailable;

        public bool NewVersionAvailable
        {
            get { return newVersionAvailable; }
            set { newVersionAvailable = value; }
        }

        /// <summary>
        /// This is null when no extra information was set.
        /// </summary>
        private string extraInformation;

        public string ExtraInformation
        {
            get { return extraInformation; }
            set { extraInformation = value; }
        }
    }
}
