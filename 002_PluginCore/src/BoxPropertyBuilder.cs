/*
 * Upload policy that adds a text box property showing each file's destination folder path,
 * required for every asset type. CreateBoxProperty builds the property from the Get* settings.
 * ApplyToFiles then fills in each file's property, found through FindBoxProperty, and
 * TryValidateFile writes a chosen folder id back to both the file and the property. CanApply
 * allows the policy only when the session has no BIM or FM application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using PluginCore;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class BoxPropertyBuilder : FileUploadPolicy
{
    /// <summary>
    /// Both texts are resolved and translated once, when the instance is constructed.
    /// </summary>
    readonly string displayName = SettingsCatalog.Translate(StringResolver.Decode(344130037));

    readonly string noFolderText = SettingsCatalog.Translate(StringResolver.Decode(344130016));

    public BoxPropertyBuilder()
    {
    }

    public override string GetDisplayName()
    {
        return displayName;
    }

    public override bool RequiresFolder()
    {
        return false;
    }

    public override int GetPropertyDefinitionId()
    {
        return -996;
    }

    public override List<AssetType> GetAssetTypes()
    {
        return new List<AssetType> { AssetType.Model, AssetType.IFC, AssetType.Drawing, AssetType.View };
    }

    public override int GetMaxFileCount()
    {
        return 350;
    }

    public override int GetMinFileCount()
    {
        return 3;
    }

    public override PropertyTypeEnum GetPropertyType()
    {
        return PropertyTypeEnum.Text;
    }

    public override CAD_BoxProperty CreateBoxProperty()
    {
        // IsEditable reuses RequiresFolder, so the box starts non-editable. RequiredForAssetTypes
        // collapses the four asset types to Drawing and Model.
        return new CAD_BoxProperty
        {
            DisplayValue = GetDisplayName(),
            Name = GetDisplayName(),
            PropertyName = GetDisplayName(),
            PropertyDefinitionMasterID = GetPropertyDefinitionId(),
            IsEditable = RequiresFolder(),
            PropertyType = GetPropertyType(),
            TextValue = null,
            RequiredForAssetTypes = GetAssetTypes().ToAssetTypes(),
            DropdownValue = null
        };
    }

    public override void ApplyToFiles(UploadControllerBase appForm, List<PluginWeb_File> filesToUpload)
    {
        foreach (var base_fileToUpload in filesToUpload)
        {
            var fileToUpload = base_fileToUpload as PluginWeb_File;
            var property = FindBoxProperty(fileToUpload);
            if (property == null)
            {
                // Files without this policy's property are left untouched.
                continue;
            }

            // A file with FolderID -1 and no BIM or FM application gets an editable box holding
            // the no-folder text, so a folder can be chosen. Otherwise the box mirrors the file's
            // Path.
            if (!AppSession.HasAnyBimOrFmApplication() && fileToUpload.FolderID == -1)
            {
                property.IsEditable = true;
                property.TextValue = noFolderText;
            }
            else
            {
                property.TextValue = fileToUpload.Path;
            }
        }
    }

    public override bool CanApply(UploadControllerBase appForm)
    {
        return !AppSession.HasAnyBimOrFmApplication();
    }

    public override bool TryValidateFile(UploadControllerBase appForm, PluginWeb_File fileToUpload, object newValue, ref string filenameValidationError)
    {
        var property = FindBoxProperty(fileToUpload);
        // The error text is set in either outcome, and this first variant remains when the
        // property is non-editable and validation passes.
        filenameValidationError = StringResolver.Decode(344129542) + fileToUpload.Name;
        if (property != null && !property.IsEditable)
        {
            return true;
        }

        filenameValidationError = fileToUpload.Name + StringResolver.Decode(344129576);

        if (property != null)
        {
            // newValue is read as a folder id, and Convert.ToInt32 throws for values it cannot
            // convert. The resolved path is stored on the file and on the property, so
            // GetDisplayPath returns it afterwards.
            var folderId = Convert.ToInt32(newValue);
            var folderPath = FolderPathHelper.GetFolderPathById(folderId, appForm.GetState().GetFolders());

            fileToUpload.FolderID = folderId;
            fileToUpload.Path = folderPath;
            property.TextValue = folderPath;

            return true;
        }
        else
        {
            // Fails with the second error text when the file lacks the property.
            return false;
        }
    }

    public override string GetDisplayPath(PluginWeb_File fileToUpload)
    {
        var property = FindBoxProperty(fileToUpload);

        if (property != null)
        {
            return property.TextValue;
        }

        // Returns an empty string rather than null when the file lacks the property.
        return "";
    }
}
