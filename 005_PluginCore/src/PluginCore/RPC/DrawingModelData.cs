/*
 * Pairs a ViewBuildingModel with a fragment's external identifier string, and is hidden from COM.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class DrawingModelData
    {
        public ViewBuildingModel BuildingModel { get; set; }

        public string FragmentExternalID { get; set; }
    }
}
