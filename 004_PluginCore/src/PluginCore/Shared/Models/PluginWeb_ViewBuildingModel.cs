/*
 * Wraps a ViewBuildingModel for the web layer, keeping the source object in Model and copying its
 * name, surroundings flag and main upload file name.
 */
using PluginCore.RPC;

namespace PluginCore.Shared.Models
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class PluginWeb_ViewBuildingModel
    {
        public string FileName { get; set; }
        public bool Surroundings;
        public string ModelName { get; set; }
        public ViewBuildingModel Model;
        public static PluginWeb_ViewBuildingModel From(ViewBuildingModel model)
        {
            return new PluginWeb_ViewBuildingModel()
            {
                Model = model,
                FileName = model.MainUpload == null ? "Unknown name" : model.MainUpload.FileName,
                ModelName = model.Name,
                Surroundings = model.Surroundings
            };
        }
    }
}
