/*
 * Describes one project as the plugin sees it: its name, optional project and site IDs, CAD
 * rights, application types and flags.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class PluginProjectSetting
  {
    public string ProjectName { get; set; }

    /// <summary>
    /// The three IDs are nullable, so a missing ID is null, not zero.
    /// </summary>
    public int? ProjectID { get; set; }

    public int? SiteRightID { get; set; }

    public int? SiteID { get; set; }

    public List<CADModulesEnum> CADRights { get; set; }

    public List<ApplicationTypeEnum> ApplicationType { get; set; }

    public bool IsFavorited { get; set; }

    public string PhotoURL { get; set; }

    public bool IsBlocked { get; set; }
  }
}
