/*
 * Pairs a ViewBuildingModel with a fragment external ID string. The two values are independent
 * properties, and nothing links them.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DrawingModelData
    {
        private ViewBuildingModel mBuildingModel;
        private string mFragmentExternalID;

        public ViewBuildingModel BuildingModel { get { return mBuildingModel; } set { mBuildingModel = value; } }
        public string FragmentExternalID { get { return mFragmentExternalID; } set { mFragmentExternalID = value; } }
    }
}
