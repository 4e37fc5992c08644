/*
 * Carries the result of a version check: whether the version is valid, whether a newer one is
 * available, and free text with more detail.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace PluginCore
{
    namespace RPC
    {
        [SuppressMessage("Microsoft.Performance", "CA1812")]
        [ComVisible(false)]
        public class ResponseVersionInfo
        {

            /// <summary>
            /// Both flags default to false and are set independently, so one response can mark the
            /// version invalid and a new version available at once.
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



            private string extraInformation;

            public string ExtraInformation
            {
                get { return extraInformation; }
                set { extraInformation = value; }
            }

        }
    }
}
