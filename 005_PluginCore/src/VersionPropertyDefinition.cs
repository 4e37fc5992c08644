/*
 * Describes a version property for model, IFC, drawing and view assets, with fixed metadata: id
 * -990, maximum length 50 and integer type. It builds a CAD_BoxProperty from that metadata, copies
 * each file's Version into that file's property, and reads the value back for a single file.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class VersionPropertyDefinition : BasePropertyDefinition
{
    /// <summary>
    /// Localized once when the instance is created; GetLabel and CreateProperty reuse this text.
    /// </summary>
    private readonly string label = Localizer.Localize(StringTable.Get(-417497607));

    public VersionPropertyDefinition()
    {
    }

    public override string GetLabel()
    {
        return this.label;
    }

    public override bool GetIsHidden()
    {
        return false;
    }

    public override int GetDefinitionId()
    {
        return -990;
    }

    public override List<AssetType> GetAssetTypes()
    {
        // A new list is built on every call, so callers receive their own copy.
        return new List<AssetType>() { AssetType.Model, AssetType.IFC, AssetType.Drawing, AssetType.View };
    }

    public override int GetMaxLength()
    {
        return 50;
    }

    public override int GetValueKind()
    {
        return 2;
    }

    public override PropertyTypeEnum GetPropertyType()
    {
        return PropertyTypeEnum.Integer;
    }

    public override CAD_BoxProperty CreateProperty()
    {
        CAD_BoxProperty property = new CAD_BoxProperty();
        property.DisplayValue = this.GetLabel();
        property.Name = this.GetLabel();
        property.PropertyName = this.GetLabel();
        property.RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(this.GetAssetTypes());
        property.PropertyDefinitionMasterID = this.GetDefinitionId();
        // IsEditable takes GetIsHidden's value, which is false here.
        property.IsEditable = this.GetIsHidden();
        property.PropertyType = this.GetPropertyType();
        property.TextValue = null;
        property.DropdownValue = null;
        return property;
    }

    public override bool CanApply(UploadPluginBase plugin)
    {
        return true;
    }

    /// <summary>
    /// Files without a property are skipped; if setting the value throws, the error is logged with
    /// the file name and the loop moves on to the next file.
    /// </summary>
    public override void ApplyVersions(UploadPluginBase plugin, List<PluginWeb_File> files)
    {
        foreach (PluginWeb_File file in files)
        {
            CAD_BoxProperty property = this.GetProperty(file);
            if (property == null)
            {
                continue;
            }
            try
            {
                property.TextValue = file.Version;
            }
            catch (Exception ex)
            {
                AppLogger.GetInstance().Log(StringTable.Get(-417572795) + file.FileName, ex, false, false);
            }
        }
    }

    /// <summary>
    /// Since GetIsHidden returns false, every call sets message to the file name plus a fixed text
    /// and returns false.
    /// </summary>
    public override bool ValidateValue(UploadPluginBase plugin, PluginWeb_File file, object value, ref string message)
    {
        if (this.GetIsHidden())
        {
            return true;
        }
        message = file.Name + StringTable.Get(-417572432);
        return false;
    }

    public override string GetFileValue(PluginWeb_File file)
    {
        CAD_BoxProperty property = this.GetProperty(file);
        if (property != null)
        {
            return property.TextValue;
        }
        // A missing property is logged with the file's Guid and reported to the caller as null.
        AppLogger.GetInstance().Log(StringTable.Get(-417572840) + file.Guid + StringTable.Get(-417572378), null, true, true);
        return null;
    }
}
