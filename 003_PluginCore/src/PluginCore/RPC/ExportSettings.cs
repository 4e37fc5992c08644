/*
 * Holds the site, building and model chosen for an export, plus a model conflict message, as plain
 * properties.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ExportSettings
    {
        /// <summary>
        /// The ID fields are non-nullable ints, so an unselected ID reads 0, while the name strings
        /// and the conflict message stay null until set.
        /// </summary>
        private int selectedSiteID;
        private int selectedBuildingID;
        private string selectedBuildingName;
        private int selectedModelID;
        private string selectedModelName;
        private string modelConflictMessage;

        public int SelectedSiteID { get { return selectedSiteID; } set { selectedSiteID = value; } }
        public int SelectedBuildingID { get { return selectedBuildingID; } set { selectedBuildingID = value; } }
        public string SelectedBuildingName { get { return selectedBuildingName; } set { selectedBuildingName = value; } }
        public int SelectedModelID { get { return selectedModelID; } set { selectedModelID = value; } }
        public string SelectedModelName { get { return selectedModelName; } set { selectedModelName = value; } }
        public string ModelConflictMessage { get { return modelConflictMessage; } set { modelConflictMessage = value; } }
    }
}
