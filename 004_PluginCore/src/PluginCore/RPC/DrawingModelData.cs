/*
 * Pairs a ViewBuildingModel with a fragment external ID string as a plain RPC data record; both
 * start null and are only read or written through their properties.
 */
namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class DrawingModelData
    {
        private ViewBuildingModel buildingModelField;
        private string fragmentExternalIDField;

        public ViewBuildingModel BuildingModel
        {
            get { return this.buildingModelField; }
            set { this.buildingModelField = value; }
        }

        public string FragmentExternalID
        {
            get { return this.fragmentExternalIDField; }
            set { this.fragmentExternalIDField = value; }
        }
    }
}
