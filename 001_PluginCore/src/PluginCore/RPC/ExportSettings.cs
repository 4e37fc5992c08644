/*
 * Records the site, building and model chosen for an export, keeping names beside IDs and a model
 * conflict message.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class ExportSettings
{
    public int SelectedSiteID { get; set; }

    public int SelectedBuildingID { get; set; }

    public string SelectedBuildingName { get; set; }

    public int SelectedModelID { get; set; }

    public string SelectedModelName { get; set; }

    public string ModelConflictMessage { get; set; }
}
