/*
 * Wraps a ViewBuildingModel for the web view, copying its file name, model name and surroundings
 * flag into flat members while keeping a reference to the source model. From is the only place
 * here that fills the wrapper.
 */
using PluginCore.RPC;
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Models
{
  [ComVisible(false)]
  public class PluginWeb_ViewBuildingModel
  {
    private string _fileName;
    public bool Surroundings;
    private string _modelName;
    public ViewBuildingModel Model;

    public string FileName
    {
      get
      {
        return this._fileName;
      }
      set
      {
        this._fileName = value;
      }
    }

    public string ModelName
    {
      get
      {
        return this._modelName;
      }
      set
      {
        this._modelName = value;
      }
    }

    /// <summary>
    /// Passing a null model throws on the MainUpload access. Otherwise a missing MainUpload yields
    /// FileName "" rather than null.
    /// </summary>
    public static PluginWeb_ViewBuildingModel From(ViewBuildingModel model)
    {
      PluginWeb_ViewBuildingModel buildingModel = new PluginWeb_ViewBuildingModel();
      // This stores the same model reference, not a copy, so later edits to the source show
      // through Model but not through the copied fields.
      buildingModel.Model = model;
      buildingModel.FileName = model.MainUpload == null ? "" : model.MainUpload.FileName;
      buildingModel.ModelName = model.Name;
      buildingModel.Surroundings = model.Surroundings;
      return buildingModel;
    }
  }
}
