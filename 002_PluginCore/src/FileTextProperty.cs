/*
 * Upload policy for a text property with fixed definition id -992 that is required for drawings;
 * its value is copied from the description of the matching sheet. CreateBoxProperty builds the
 * property from this policy's own getters. ApplyToFiles fills TextValue only on files that already
 * carry the property. Because RequiresFolder returns false, the property is created non-editable
 * and TryValidateFile rejects every edit.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;

internal sealed class FileTextProperty : FileUploadPolicy
{
    /// <summary>
    /// Translated once per instance; the display value, name and property name all use it.
    /// </summary>
    private readonly string _name = SettingsCatalog.Translate("PropertyName");

    public override string GetDisplayName()
    {
        return _name;
    }

    public override bool RequiresFolder()
    {
        return false;
    }

    public override int GetPropertyDefinitionId()
    {
        return -992;
    }

    public override List<AssetType> GetAssetTypes()
    {
        return new List<AssetType>() { AssetType.Drawing };
    }

    public override int GetMaxFileCount()
    {
        return 100;
    }

    public override int GetMinFileCount()
    {
        return 15;
    }

    public override PropertyTypeEnum GetPropertyType()
    {
        return PropertyTypeEnum.Text;
    }

    public override CAD_BoxProperty CreateBoxProperty()
    {
        return new CAD_BoxProperty()
        {
            DisplayValue = GetDisplayName(),
            Name = GetDisplayName(),
            PropertyName = GetDisplayName(),
            RequiredForAssetTypes = AssetTypeConversions.ToAssetTypes(GetAssetTypes()),
            PropertyDefinitionMasterID = GetPropertyDefinitionId(),
            IsEditable = RequiresFolder(),
            PropertyType = GetPropertyType(),
            TextValue = null,
            DropdownValue = null,
        };
    }

    public override bool CanApply(UploadControllerBase controller)
    {
        // Applies only when the host lists at least one sheet or view.
        return controller.GetState().GetSheets().Count > 0;
    }

    public override void ApplyToFiles(UploadControllerBase controller, List<PluginWeb_File> files)
    {
        foreach (PluginWeb_File file in files)
        {
            var prop = FindBoxProperty(file);
            // Files without this property are skipped.
            if (prop == null)
                continue;
            WebPluginData desc = controller.GetState().FindSheetByGuid(file.Guid);
            // A missing sheet is logged, and the null-conditional then sets TextValue to null
            // instead of throwing.
            ErrorLogger.LogNullArgument(desc, "combination with file:" + file.Name);
            prop.TextValue = desc?.Description;
        }
    }

    public override bool TryValidateFile(UploadControllerBase controller, PluginWeb_File file, object value, ref string errorMsg)
    {
        // RequiresFolder returns false here, so this branch always runs and the assignment below
        // is never reached.
        if (!RequiresFolder())
        {
            errorMsg = file.Name + " uneditable property unchange.";
            return false;
        }
        FindBoxProperty(file).TextValue = (string)value;
        return true;
    }

    public override string GetDisplayPath(PluginWeb_File file)
    {
        var prop = FindBoxProperty(file);
        if (prop != null)
            return prop.TextValue;
        // A file without the property shows an empty path.
        return string.Empty;
    }
}
