/*
 * Wraps a ViewBuildingModel for the web side by copying its name, main upload file name and
 * surroundings setting into flat members, while keeping the source object in Model.
 */
using System;
using System.Runtime.InteropServices;

using PluginCore.RPC;

namespace PluginCore.Shared.Models
{
    [ComVisible(false)]
    public class PluginWeb_ViewBuildingModel
    {
        public static PluginWeb_ViewBuildingModel From(ViewBuildingModel model)
        {
            // model must not be null because its members are read directly, but a missing
            // MainUpload yields an empty FileName instead of an exception.
            return new PluginWeb_ViewBuildingModel()
            {
                Model =  model,
                FileName =  model.MainUpload != null ? model.MainUpload.FileName : String.Empty,
                ModelName = model.Name,
                Surroundings = Convert.ToBoolean(model.Surroundings)
            };
        }

        /// <summary>
        /// Base File Name
        /// </summary>
        public string FileName { get; set; }
        public string ModelName { get; set; }
        public bool Surroundings;

        public ViewBuildingModel Model;
    }
}
