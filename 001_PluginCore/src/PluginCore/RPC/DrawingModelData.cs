/*
 * Pairs a building model with one fragment's external ID string.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class DrawingModelData
{
    public ViewBuildingModel BuildingModel { get; set; }

    public string FragmentExternalID { get; set; }
}
