/*
 * Carries the selected site, building and model for an export, along with the building and model
 * names and a model conflict message. It is a plain mutable RPC data record whose properties only
 * read or write their fields.
 */
namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class ExportSettings
    {
        /// <summary>
        /// The three IDs are non-nullable ints, so an unset selection reads 0, while the name
        /// strings and the conflict message start null; nothing here ties a name to its ID.
        /// </summary>
        private int selectedSiteIDField;
        private int selectedBuildingIDField;
        private string selectedBuildingNameField;
        private int selectedModelIDField;
        private string selectedModelNameField;
        private string modelConflictMessageField;

        public int SelectedSiteID
        {
            get { return this.selectedSiteIDField; }
            set { this.selectedSiteIDField = value; }
        }

        public int SelectedBuildingID
        {
            get { return this.selectedBuildingIDField; }
            set { this.selectedBuildingIDField = value; }
        }

        public string SelectedBuildingName
        {
            get { return this.selectedBuildingNameField; }
            set { this.selectedBuildingNameField = value; }
        }

        public int SelectedModelID
        {
            get { return this.selectedModelIDField; }
            set { this.selectedModelIDField = value; }
        }

        public string SelectedModelName
        {
            get { return this.selectedModelNameField; }
            set { this.selectedModelNameField = value; }
        }

        public string ModelConflictMessage
        {
            get { return this.modelConflictMessageField; }
            set { this.modelConflictMessageField = value; }
        }
    }
}
