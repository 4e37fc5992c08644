/*
 * Flattened view of a ViewBuildingModel for display: From copies the model's name and surroundings
 * flag, takes the file name from its main upload, and keeps the source model.
 */
using System.Runtime.InteropServices;

using PluginCore.RPC;

namespace PluginCore.Shared.Models
{
  [ComVisible(false)]
  public class PluginWeb_ViewBuildingModel
  {
    public string FileName { get; set; }
    public bool Surroundings;
    public string ModelName { get; set; }
    public ViewBuildingModel Model;

    public static PluginWeb_ViewBuildingModel From(ViewBuildingModel model)
    {
      var bmodel = new PluginWeb_ViewBuildingModel();

      bmodel.Model = model;

      // Without a main upload the file name reads "UNSET".
      bmodel.FileName = model.MainUpload == null ? "UNSET" : model.MainUpload.FileName;

      bmodel.ModelName = model.Name;

      bmodel.Surroundings = model.Surroundings;

      return bmodel;
    }
  }
}
