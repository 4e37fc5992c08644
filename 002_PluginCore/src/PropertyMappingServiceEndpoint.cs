/*
 * Backs a web view for property mapping. It points the view at a page under the host title and
 * registers a command object that calls back into this class. The query methods read the upload
 * controller's shared state. They list the uploaded files, list properties that have a master
 * definition, and list available properties without one, dropping duplicates.
 * ValidatePropertyChanges and the name lookups pass each property value through the same
 * controller.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Commands;
using PluginCore.Upload.RPC.Models;

internal sealed class PropertyMappingServiceEndpoint : ViewRequest
{
    private readonly UploadControllerBase uploadController;

    public PropertyMappingServiceEndpoint(UploadControllerBase uploadController, ServiceWebView webView) : base(uploadController, webView, 1000, 1200)
    {
        this.uploadController = uploadController;
        // The page address joins the host title and the content name with a decoded separator.
        webView.Source = new Uri(string.Join(StringResolver.Decode(344105391), new string[] { uploadController.GetCommandHost().GetHostTitle(), GetContentName() }));
    }

    protected override string GetContentName()
    {
        return StringResolver.Decode(344144692);
    }

    /// <summary>
    /// The web page reaches the query and change methods below through the commands object
    /// registered here.
    /// </summary>
    public override void ConfigureChannel(ServiceWebView webView)
    {
        var commands = new PropertyMappingServiceCommands(this);
        webView.TryRegisterService<PropertyMappingServiceCommands>(commands);
    }

    public static PluginWeb_CustomButton CreateButton()
    {
        var button = new PluginWeb_CustomButton();
        button.CustomSettingsMenu = StringResolver.Decode(344144734);
        button.Icon = StringResolver.Decode(344145388);
        button.Name = SettingsCatalog.Translate(StringResolver.Decode(344144752));
        button.Placement = ButtonPlacement.Default;
        return button;
    }

    public List<PluginWeb_File> GetFiles()
    {
        return uploadController.GetState().UploadedFiles;
    }

    public List<KeyValueIntString> CollectKeyValues()
    {
        var keyValues = new List<KeyValueIntString>();
        BuildingUploadState session = uploadController.GetState();
        // Includes only columns whose property has a master definition. No availability check is
        // made here.
        foreach (FileUploadPolicy policy in session.FindColumns(p => BoxPropertyExtensions.HasMasterDefinition(p)))
        {
            keyValues.Add(new KeyValueIntString() { Key = policy.GetPropertyDefinitionId(), Value = policy.GetDisplayName() });
        }
        return keyValues;
    }

    public List<KeyValueIntString> GetUniqueKeyValuesWithWarnings()
    {
        var keyValues = new List<KeyValueIntString>();
        BuildingUploadState session = uploadController.GetState();
        // Picks available properties that have no master definition, which are the ones not
        // covered by CollectKeyValues.
        foreach (FileUploadPolicy policy in session.FindColumns(p => p.IsAvailable() && !BoxPropertyExtensions.HasMasterDefinition(p)))
        {
            // An entry counts as a duplicate if its display name matches ignoring case, or if its
            // id matches. The first entry is kept. For example, a later "Area" clashes with an
            // earlier "AREA", and the clash is logged with both pairs.
            KeyValueIntString existing = keyValues.Find(k =>
                k.Value.Equals(policy.GetDisplayName(), StringComparison.InvariantCultureIgnoreCase)
                || k.Key == policy.GetPropertyDefinitionId());
            if (existing != null)
            {
                ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344144745), new object[] { existing.Key, existing.Value, policy.GetPropertyDefinitionId(), policy.GetDisplayName() }), null, false, true);
            }
            else
            {
                keyValues.Add(new KeyValueIntString() { Key = policy.GetPropertyDefinitionId(), Value = policy.GetDisplayName() });
            }
        }
        return keyValues;
    }

    /// <summary>
    /// Returns false when any file's changes fail. A failed file is logged, and the remaining files
    /// are still processed.
    /// </summary>
    public bool ValidatePropertyChanges(List<PluginWeb_PropertyChanges> propertyChanges)
    {
        // A null or empty list counts as success.
        if (propertyChanges == null || propertyChanges.Count <= 0)
        {
            return true;
        }
        bool allSucceeded = true;
        foreach (PluginWeb_PropertyChanges change in propertyChanges)
        {
            string guid = change.Guid;
            bool succeeded = true;
            foreach (ValueHolder value in change.Changes)
            {
                // The non-short-circuit & still calls ProcessSingleFile for every change after an
                // earlier one fails.
                succeeded &= uploadController.ProcessSingleFile(guid, value.GetIntValue(), value.GetObjectValue());
            }
            if (!succeeded)
            {
                allSucceeded = false;
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344144887) + guid + StringResolver.Decode(344144436), null, false, false);
            }
        }
        return allSucceeded;
    }

    public string ResolveName(string guid, int propertyId)
    {
        return uploadController.GetPropertyValue(guid, propertyId);
    }

    public List<KeyValueIntString> GetKeyValues(string guid)
    {
        return uploadController.GetPropertyValues(guid);
    }
}
