/*
 * Adds helpers to the box-comments command for checking the operating system and the environment.
 * The OS check reads the true Windows version through RtlGetVersion. The environment check reads
 * the first three letters of CALBEDEX_ENVIRONMENT.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Runtime.InteropServices;

namespace Calbedex.Plugins.Revit
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public partial class BoxComments : IExternalCommand
    {

        /// <summary>
        /// Sequential Unicode layout matching the native version-info structure, so the fields line
        /// up with what ntdll writes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct OsVersionInfo
        {
            internal int Size;
            internal int MajorVersion;
            internal int MinorVersion;
            internal int BuildNumber;
            internal int PlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            internal string CsdVersion;
            internal ushort ServicePackMajor;
            internal ushort ServicePackMinor;
            internal short SuiteMask;
            internal byte ProductType;
            internal byte Reserved;
        }

        [DllImport("ntdll.dll", SetLastError = true)]
        internal static extern bool RtlGetVersion(ref OsVersionInfo versionInfo);
        internal bool IsWindows10OrNewer()
        {
            var osInfo = new OsVersionInfo();
            // The size field must be set before the call so the native side knows which structure
            // layout it was given.
            osInfo.Size = Marshal.SizeOf(typeof(OsVersionInfo));
            RtlGetVersion(ref osInfo);
            var os = System.Environment.OSVersion;
            if(os.Platform != PlatformID.Win32NT)
            {
                return false;
            }

            // Windows 11 also reports major version 10, so it passes. A major version of 6 returns
            // false.
            if(osInfo.MajorVersion < 10)
            {
                return false;
            }
            return true;
        }

        internal bool IsCorrectEnvironment()
        {
            // Only the first three letters, upper-cased, are compared: "production" becomes PRO
            // and returns false. An unset variable yields null and falls to the default, which
            // returns true.
            string enviornment = Environment.GetEnvironmentVariable("CALBEDEX_ENVIRONMENT")?.ToUpper().Substring(0, 3);

            switch(enviornment)
            {
                case "PRO":
                    return false;
                case "DEV":
                    return false;
                case "TES":
                    return true;
                default:
                    return true;
            }
        }
    }
}
