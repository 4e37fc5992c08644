/*
 * Holds a version-check reply: whether the version is valid, whether a newer version exists, and
 * free-form extra text.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ResponseVersionInfo
    {
        bool _isValid;
        bool _isNewVersionAvailable;
        string _extraInformation;

        /// <summary>
        /// Both flags are false until they are set.
        /// </summary>
        public bool VersionValid { get { return _isValid; } set { _isValid = value; } }
        public bool NewVersionAvailable { get { return _isNewVersionAvailable; } set { _isNewVersionAvailable = value; } }
        public string ExtraInformation { get { return _extraInformation; } set { _extraInformation = value; } }
    }
}
