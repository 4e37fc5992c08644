/*
 * Module identifiers with explicit values: 0 for Unknown, a main run from 1 to 18, a run from 50
 * to 55, and 97 to 99. Values are stored as plain numbers, so renumbering a member changes what a
 * stored integer means.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  /// <summary>
  /// D#SFM Core modules
  /// </summary>
  [ComVisibleAttribute(false)]
  public enum CalbedexFmModuleEnum
  {
    Unknown = 0,
    BuildingArchive = 1,
    SpaceManagement = 2,
    LeaseManagement = 3,
    Documentation = 4,
    /// <summary>
    /// No member uses 5; the numbering jumps from Documentation at 4 to 6.
    /// </summary>
    BuildingInspection = 6,
    UserAdministration = 7,
    BuildingParts = 8,
    PreventiveMaintenance = 9,
    Energy = 10,
    EvacuationPlan = 11,
    HelpDesk = 12,
    Economy = 13,
    CompanyAdministration = 14,
    Projects = 15,
    Dashboard = 16,
    InventoryManagement = 17,
    Location = 18,
    /// <summary>
    ///  BimdocumentationStd
    /// </summary>
    BIMDocumentationStd = 50,
    /// <summary>
    ///  BimdocumentationPro
    /// </summary>
    BIMDocumentationPro = 51,
    OaMStd = 52,
    OaMPro = 53,
    HelpDeskStd = 54,
    HelpDeskPro = 55,
    /// <summary>
    /// Administration, settings and system sit apart at 97 to 99.
    /// </summary>
    AwsAdministration = 97,
    Settings = 98,
    System = 99    
  }
}
