using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Newtonsoft.Json;

using PluginCore.Upload.RPC.Models;

/// <summary>
/// Upload page for IFC files.
/// </summary>
internal sealed class IfcUploadPage : PageBase
{
    private readonly UploadPluginBase plugin;

    /// <summary>
    /// Initializes a new instance of the <see cref="IfcUploadPage"/> class for setting up IFC Exports.
    /// </summary>
    /// <param name="t">Bound Component</param>
    /// <param name="viewModel">Bounding ViewModel</param>
    public IfcUploadPage(UploadPluginBase t, ServiceWebView viewModel) : base(t, viewModel, 400, 500)
    {
        // Kept so later calls reach the concrete upload plugin rather than the base component.
        plugin = t;
        // The page address is the owner key and the relative path joined with a separator.
        viewModel.Source = new Uri(string.Join(
            StringTable.cxg(-417466863), new string[] { t.bgj().GetOwnerKey(), GetRelativePath() }));
    }

    /// <summary>
    /// Returns the relative path of the page
    /// </summary>
    protected override string GetRelativePath()
    {
        return StringTable.cxg(-417567844);
    }

    public override void Initialize(ServiceWebView viewModel)
    {
        var model = new UploadPageModel(this);
        viewModel.gks(model);
    }

    /// <summary>
    /// Assigns the chosen configuration to the IFC file and publishes it
    /// </summary>
    /// <param name="issue">configuration to assign</param>
    public void AssignIfcConfiguration(string issue)
    {
        var selectedFile = plugin.GetUploadModel().bjm(
            jn => jn.FileAssetType == AssetType.IFC);
        if (selectedFile != null)
        {
            selectedFile.IFCConfiguration = issue;
            // Publishing, closing and recording the configuration happen only after processing
            // succeeds.
            if (plugin.ProcessSingleFile(selectedFile.Guid, -998, issue))
            {
                plugin.PublishWebFiles(new List<PluginWeb_File>() {
                selectedFile
            }, WindowHost.ClientTarget.Static);
                plugin.bgj().ScheduleClose();
                plugin.GetUploadModel().bjt(issue);
                return;
            }
        }

        // The file name may be null here when no IFC asset was found.
        AppLogger.GetInstance().Log(
            StringTable.cxg(-417567755) + selectedFile?.FileName +
            StringTable.cxg(-417567779) + issue, null, false, true);
    }

    /// <summary>
    /// Checks that the value is not empty
    /// </summary>
    public bool IsNonEmpty(string p)
    {
        return !string.IsNullOrEmpty(p);
    }

    /// <summary>
    /// Gets the names of all assets
    /// </summary>
    public List<string> GetAssetNames()
    {
        // One entry per asset, in the order the upload model returns them; duplicates are kept.
        return plugin.GetUploadModel().bks().Select(
            ia => ia.Name).ToList();
    }

    /// <summary>
    /// Gets the name of the current selection
    /// </summary>
    public string GetSelectedName()
    {
        return plugin.GetUploadModel().bkc().itt();
    }
}
