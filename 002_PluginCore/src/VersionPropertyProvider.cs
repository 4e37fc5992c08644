/*
 * Defines an upload policy for one integer property with a translated name, id -990 and four asset
 * types, and builds a CAD_BoxProperty from those getter values. ApplyToFiles copies each file's
 * Version into that file's box property, and GetDisplayPath reads the stored TextValue back.
 */
using System;
using System.Collections.Generic;
using PluginCore.Upload.RPC.Models;
using PluginCore.RPC;

internal sealed class VersionPropertyProvider : FileUploadPolicy
{
    /// <summary>
    /// Translated once per instance, at construction.
    /// </summary>
    private readonly string displayName = SettingsCatalog.Translate("BIM360 Guid");

    public VersionPropertyProvider()
        : base()
    {
    }

    public override string GetDisplayName()
    {
        string result;
        result = this.displayName;
        return result;
    }

    public override bool RequiresFolder()
    {
        return false;
    }

    public override int GetPropertyDefinitionId()
    {
        return -990;
    }

    public override List<AssetType> GetAssetTypes()
    {
        return new List<AssetType>
  {
    AssetType.Model,
    AssetType.IFC,
    AssetType.Drawing,
    AssetType.View
  };
    }

    public override int GetMaxFileCount()
    {
        return 50;
    }

    public override int GetMinFileCount()
    {
        return 2;
    }

    public override PropertyTypeEnum GetPropertyType()
    {
        return PropertyTypeEnum.Integer;
    }

    public override CAD_BoxProperty CreateBoxProperty()
    {
        // DisplayValue, Name and PropertyName all use the display name, IsEditable follows
        // RequiresFolder and is therefore false, and TextValue stays null until ApplyToFiles sets
        // it.
        return new CAD_BoxProperty
        {
            DisplayValue = GetDisplayName(),
            Name = GetDisplayName(),
            PropertyName = GetDisplayName(),
            RequiredForAssetTypes = AssetTypeConversions.ToAssetTypes(GetAssetTypes()),
            PropertyDefinitionMasterID = GetPropertyDefinitionId(),
            IsEditable = RequiresFolder(),
            PropertyType = GetPropertyType(),
            TextValue = null,
            DropdownValue = null
        };
    }

    public override bool CanApply(UploadControllerBase controller)
    {
        return true;
    }

    public override void ApplyToFiles(UploadControllerBase controller, List<PluginWeb_File> files)
    {
        foreach (PluginWeb_File pluginWeb_File in files)
        {
            CAD_BoxProperty cad_BoxProperty = FindBoxProperty(pluginWeb_File);
            // Files for which FindBoxProperty yields null are skipped without logging.
            if (cad_BoxProperty != null)
            {
                try
                {
                    cad_BoxProperty.TextValue = pluginWeb_File.Version;
                }
                catch (Exception ex)
                {
                    // A failed assignment is logged and the loop continues with the next file.
                    ErrorLogger.GetInstance().Log("Problem sync Solar Service " + pluginWeb_File.FileName, ex, false, false);
                }
            }
        }
    }

    public override bool TryValidateFile(UploadControllerBase controller, PluginWeb_File file, object context, ref string message)
    {
        // RequiresFolder returns false here, so every file fails with a "not in db" message.
        if (RequiresFolder())
        {
            return true;
        }
        message = file.Name + " not in db !";
        return false;
    }

    public override string GetDisplayPath(PluginWeb_File file)
    {
        CAD_BoxProperty cad_BoxProperty = FindBoxProperty(file);
        if (cad_BoxProperty != null)
        {
            return cad_BoxProperty.TextValue;
        }
        // A file without a box property is logged and yields null instead of a path.
        ErrorLogger.GetInstance().Log("Help sync " + file.Guid + " is not create", null, true, true);
        return null;
    }
}
