/*
 * Reports the result of a version check: whether the version is valid, whether a newer one exists,
 * and a free-text note. The two flags are independent and default to false.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ResponseVersionInfo
    {
        private bool _versionValid;
        public bool VersionValid { get { return _versionValid; } set { _versionValid = value; } }

        private bool _newVersionAvailable;
        public bool NewVersionAvailable { get { return _newVersionAvailable; } set { _newVersionAvailable = value; } }

        private string _extraInformation;
        public string ExtraInformation { get { return _extraInformation; } set { _extraInformation = value; } }
    }
}
