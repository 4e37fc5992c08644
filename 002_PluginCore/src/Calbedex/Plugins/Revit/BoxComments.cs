using System;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using System.Runtime.InteropServices;

namespace Calbedex.Plugins.Revit
{
  [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
  public class BoxComments : IExternalCommand
  {

    /// <summary>
    /// The layout must match the native version structure RtlGetVersion fills, so field order,
    /// types and the 128-char CsdVersion must stay as they are.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
  internal struct OsVersionInfo
  {
    internal int OsVersionInfoSize;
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
  };

  [DllImport("ntdll.dll", SetLastError = true)]
  internal static extern bool RtlGetVersion(ref OsVersionInfo versionInfo);


  /// <summary>
  /// RtlGetVersion reports the real OS version. Environment.OSVersion can report a lower one to
  /// apps without a compatibility manifest, so it is used only for the platform check.
  /// </summary>
  internal bool IsWindows10OrNewer()
  {
    OsVersionInfo versionInfo;

    versionInfo = new OsVersionInfo();
    // RtlGetVersion reads the size field to know which structure it was given, so it must be set
    // before the call.
    versionInfo.OsVersionInfoSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(OsVersionInfo));

    OsVersionInfo osVersion = versionInfo;
    // If the struct is left unfilled, MajorVersion stays 0 and the method returns false.
    RtlGetVersion(ref osVersion);

     System.OperatingSystem os = System.Environment.OSVersion;

     if (os.Platform != System.PlatformID.Win32NT)
      {
          return false;
      }

      if (osVersion.MajorVersion < 10)
      {
          return false;
      }
      return true;
  }
    internal bool IsCorrectEnvironment()
  {
    // The first letters of QTFWPATH, uppercased, choose the environment: two for "QA", three
    // for the others. For example "staging..." gives "STA" and is refused. If the variable is
    // unset the value is null, which falls to default and is allowed.
    String splatform = System.Environment.GetEnvironmentVariable("QTFWPATH")?.ToUpper();
    splatform = splatform?.Substring(0, splatform.StartsWith("QA") ? 2 : 3);
    switch (splatform)
    { 
        case "QA":      //  not support QA yet
            return false;
    
        case "STA":
            return false;

        case "PRO":
            return true;    //  support prod
    
        default:
            return true;
    }
  }


    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {

      // Checks run in order: OS version, then environment, then the pane toggle.
      if (IsWindows10OrNewer() == false)
      {
        MessageBox.Show("Box Commenting - Requires Windows 10 or Later at the momement", "CalbedexBIM", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return Result.Failed;
        //  check the O/S and fail the plugin if not Windows 10.  This is till the UI fixes in legacy Windows
      }

      if (IsCorrectEnvironment() == false)
      {
        MessageBox.Show("Box Commenting - Is only supported within the Calbedex Products 2.0 this session is using the Legacy Cloud", "CalbedexBIM", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return Result.Failed;
      }


      UIDocument activeDocument = commandData.Application.ActiveUIDocument;

      CommentsPaneApplication popupWindow = CommentsPaneApplication.TogglePopUp(activeDocument.Document);

      // A null from TogglePopUp ends the command with a warning and Failed.
      if (popupWindow == null)
      {
        MessageBox.Show("Box commenting - This is Only available when using Box Commenting from the CalbedexCloud", "CalbedexBIM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return Result.Failed;
      }

      popupWindow.Focus();

      return Result.Succeeded;

    }
  }
}
