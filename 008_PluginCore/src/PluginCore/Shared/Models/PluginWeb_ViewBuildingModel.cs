/*
 * Wraps an RPC view building model for the plugin web layer. It copies the model's name,
 * surroundings flag and main upload file name into flat members and keeps the source object in
 * Model.
 */
namespace PluginCore.Shared.Models
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class PluginWeb_ViewBuildingModel
    {
        public string FileName { get; set; }
        public bool Surroundings;
        public string ModelName { get; set; }
        public RPC.ViewBuildingModel Model;

        public static PluginWeb_ViewBuildingModel From(RPC.ViewBuildingModel model)
        {
            PluginWeb_ViewBuildingModel pluginModel = new PluginWeb_ViewBuildingModel();
            pluginModel.Model = model;
            // With no main upload, FileName becomes an empty string rather than null.
            pluginModel.FileName = model.MainUpload == null ? String.Empty : model.MainUpload.FileName;
            pluginModel.ModelName = model.Name;
            pluginModel.Surroundings = model.Surroundings;
            return pluginModel;
        }
    }
}
