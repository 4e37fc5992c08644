/*
 * Hosts an upload web page in a dialog and supplies data for it. The constructor points the
 * browser at the property-mapping service URL. Once the browser finishes initializing, a
 * PropertyMappingServiceCommands object wrapping this page is run on it. The other public methods
 * read files, project columns and parameter values through the shared PluginContext, or write
 * changed shared-parameter values back through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows;

internal sealed class UploadPage : DialogWindowBase
{
    private readonly PluginContext _pluginTools;

    public UploadPage(PluginContext pluginTools, DialogContent targetBrowser) : base(pluginTools, targetBrowser, 1000, 1200)
    {
        _pluginTools = pluginTools;
        // string.Join puts a single slash between the service base and Url. Base "B" becomes
        // "B/index.html?preview=true", and a base that already ends in a slash gives a double
        // slash.
        targetBrowser.Source = new Uri(string.Join("/", new string[] { _pluginTools.Secrets.GetUrl_Upload_To_PropertyMappingService(), this.Url }));
    }
    protected override string Url => $"index.html?preview=true";


    public override void OnWebBrowserInitializationCompleted(DialogContent webBrowser)
    {
        var propertyMappingServiceCommands = new PluginCore.Upload.RPC.Commands.PropertyMappingServiceCommands(this);
        // This runs only after initialization completes, so the commands object is attached to a
        // browser that is ready.
        webBrowser.Run<PluginCore.Upload.RPC.Commands.PropertyMappingServiceCommands>(propertyMappingServiceCommands);
    }

    /// <summary>
    /// Static, so it needs no page instance. The button name is translated each time it is called.
    /// </summary>
    public static PluginCore.Upload.RPC.Models.PluginWeb_CustomButton CreateCustomButton()
    {
        PluginCore.Upload.RPC.Models.PluginWeb_CustomButton pluginWeb_CustomButton = new PluginCore.Upload.RPC.Models.PluginWeb_CustomButton
        {
            CustomSettingsMenu = "CalbedexBIM",
            Icon = "logo_aqua",
            Name = MessageCatalog.Translate("Upload"),
            Placement = ButtonPlacement.Project_Property_Group,
        };
        return pluginWeb_CustomButton;
    }

    public List<PluginCore.Upload.RPC.Models.PluginWeb_File> GetFiles()
    {
       return _pluginTools.ProjectTools.UploadFiles;
    }

    public List<PluginCore.RPC.KeyValueIntString> GetPropertyItems()
    {
        List<PluginCore.RPC.KeyValueIntString> parameters = new List<PluginCore.RPC.KeyValueIntString>();
        // Only built-in columns are listed. Each key is the column's stable hash, and each value
        // is its name.
        var properties = _pluginTools.ProjectTools.FindColumns(vm => vm.IsBuiltIn());
        foreach (var property in properties)
        {
            parameters.Add(new PluginCore.RPC.KeyValueIntString
            {
                Key = property.GetStableHash(),
                Value = property.Name
            });
        }

        return parameters;
    }

    public List<PluginCore.RPC.KeyValueIntString> GetMergedItems()
    {
        List<PluginCore.RPC.KeyValueIntString> parameters = new List<PluginCore.RPC.KeyValueIntString>();
        // Keeps shared, non-built-in columns only.
        var properties = _pluginTools.ProjectTools.FindColumns(vm => vm.IsShared && !vm.IsBuiltIn());
        foreach (var property in properties)
        {
            // A column is skipped if an earlier entry has the same name (ignoring case) or the
            // same hash. For "Width" followed by "WIDTH", only the first stays in the list, and
            // the second raises this alert.
            if (parameters.Find(item => item.Value.Equals(property.Name, StringComparison.InvariantCultureIgnoreCase) || item.Key == property.GetStableHash()) is PluginCore.RPC.KeyValueIntString p)
            {
                Logger.Instance.Alert($"{p.Key}:{p.Value} will be overwritten by {property.GetStableHash()}:{property.Name}.", null, false, true);
                continue;
            }
            parameters.Add(new PluginCore.RPC.KeyValueIntString
            {
                Key = property.GetStableHash(),
                Value = property.Name
            });
        }

        return parameters;
    }

    /// <summary>
    /// Returns false when any update fails; each failure also raises an alert for its element.
    /// </summary>
    public bool ValidateChanges(List<PluginCore.Upload.RPC.Models.PluginWeb_PropertyChanges> changes)
    {
        // A null or empty list counts as success, and no updates are made.
        if(changes is null || changes.Count <=0) return true;
        bool allSuccess = true;
        foreach (var pc in changes)
        {
            var guid = pc.Guid;
            bool success = true;
            foreach (var change in pc.Changes)
            {
                // Using &= instead of && means every change is still attempted after a failure.
                success &= _pluginTools.UpdateSharedParameterValue(guid, change.NewValue, change.ParameterHash);
            }
            if(!success)
            {
                allSuccess = false;
                // One alert is raised per failing element, not per failing change.
                Logger.Instance.Alert("Unable to update parameter values for element with guid" + guid + "$. See the log for more information.", null, false, false);
            }
        }
        return allSuccess;
    }

    public string ReadSetting(string guid, int parameterHash)
    {
        // Reads one parameter value, chosen by element guid and parameter hash, through
        // PluginContext.
        return _pluginTools.GetParameterValueFromInstance(guid, parameterHash);
    }

    public List<PluginCore.RPC.KeyValueIntString> GetPropertyList(string bicCategory)
    {
        return _pluginTools.GetBuiltInValues(bicCategory);
    }
}
