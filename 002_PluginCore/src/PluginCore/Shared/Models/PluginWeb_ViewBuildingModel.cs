/*
 * Wraps a ViewBuildingModel for the web view by copying its name, surroundings flag and main
 * upload file name, and keeps the source object in Model.
 */
using PluginCore.RPC;

namespace PluginCore.Shared.Models
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PluginWeb_ViewBuildingModel
    {
        public string FileName { get; set; }

        public bool Surroundings;

        public string ModelName { get; set; }

        public ViewBuildingModel Model;

        public static PluginWeb_ViewBuildingModel From(ViewBuildingModel model)
        {
            var pluginWeb_ViewBuildingModel = new PluginWeb_ViewBuildingModel();
            pluginWeb_ViewBuildingModel.Model = model;
            // If there is no main upload, the file name falls back to fixed placeholder text. The
            // model itself must be non-null.
            pluginWeb_ViewBuildingModel.FileName = model.MainUpload == null ? "No FileName Provided" : model.MainUpload.FileName;
            pluginWeb_ViewBuildingModel.ModelName = model.Name;
            pluginWeb_ViewBuildingModel.Surroundings = model.Surroundings;
            return pluginWeb_ViewBuildingModel;
        }
    }
}
