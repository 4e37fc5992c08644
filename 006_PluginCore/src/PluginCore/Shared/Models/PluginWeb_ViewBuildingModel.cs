/*
 * Wraps a ViewBuildingModel for the web side, copying its name, surroundings flag and main upload
 * file name into flat members while keeping the original in Model.
 */
using System.Runtime.InteropServices;
using PluginCore.RPC;

namespace PluginCore.Shared.Models;

[ComVisible(false)]
public class PluginWeb_ViewBuildingModel
{
    private string _fileName;

    public bool Surroundings;
    private string _modelName;

    public ViewBuildingModel Model;

    public string FileName
    {
        get => _fileName;
        set => _fileName = value;
    }

    public string ModelName
    {
        get => _modelName;
        set => _modelName = value;
    }

    public static PluginWeb_ViewBuildingModel From(ViewBuildingModel model)
    {
        // With no main upload, FileName becomes an empty string rather than null; a null model
        // throws before anything is copied.
        return new PluginWeb_ViewBuildingModel
        {
            Model = model,
            FileName = model.MainUpload == null ? "" : model.MainUpload.FileName,
            ModelName = model.Name,
            Surroundings = model.Surroundings
        };
    }
}
