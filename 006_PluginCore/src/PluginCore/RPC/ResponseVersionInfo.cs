/*
 * Reports two independent flags, VersionValid and NewVersionAvailable, plus a free-text string. It
 * computes nothing and simply stores what is assigned.
 */
using System.Runtime.InteropServices;



namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ResponseVersionInfo
    {
        private bool versionValid;

        /// <summary>
        /// Independent of versionValid. Both default to false, so a fresh instance reads as invalid
        /// with no new version.
        /// </summary>
        private bool newVersionAvailable;

        private string extraInformation;

        public bool VersionValid
        {
            get
            {
                return versionValid;
            }
            set
            {
                versionValid = value;
            }
        }

        public bool NewVersionAvailable
        {
            get
            {
                return newVersionAvailable;
            }
            set
            {
                newVersionAvailable = value;
            }
        }

        public string ExtraInformation
        {
            get
            {
                return extraInformation;
            }
            set
            {
                extraInformation = value;
            }
        }
    }
}
