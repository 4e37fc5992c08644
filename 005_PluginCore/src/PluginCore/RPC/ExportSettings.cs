/*
 * Holds the selected site, building and model IDs, names for the building and model, and a
 * conflict message. Unset IDs read 0 and unset strings read null.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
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
}
