/*
 * Adapts one CAD box property to the upload plugin's property definition, so name, editability,
 * id, type and required asset kinds come straight from the wrapped property. Per-file values are
 * reached through GetBoxProperty. TryApplyValue writes a value into that file's box property, and
 * GetDisplayValue reads it back as text. Both branch on the wrapped property's type: Text, Date
 * and Enum are handled, and any other type is logged and ignored.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class CadBoxPropertyDefinition : BasePropertyDefinition
{
    private readonly CAD_BoxProperty property;
    private readonly int endOrder;
    private readonly int startOrder;

    /// <summary>
    /// Start and end orders default to 99 and 100, so a definition built with only a property
    /// reports those two positions.
    /// </summary>
    public CadBoxPropertyDefinition(CAD_BoxProperty property, int startOrder = 99, int endOrder = 100)
    {
        this.property = property;
        this.startOrder = startOrder;
        this.endOrder = endOrder;
    }

    public override string GetPropertyName()
    {
        return property.PropertyName;
    }

    public override bool GetIsEditable()
    {
        return property.IsEditable;
    }

    public override int GetDefinitionId()
    {
        return property.PropertyDefinitionMasterID;
    }

    public override List<AssetType> GetRequiredAssetTypes()
    {
        return AssetTypeExtensions.ToAssetKinds(property.RequiredForAssetTypes);
    }

    public override int GetEndOrder()
    {
        return endOrder;
    }

    public override int GetStartOrder()
    {
        return startOrder;
    }

    public override PropertyTypeEnum GetPropertyType()
    {
        return property.PropertyType;
    }

    /// <summary>
    /// Always true, so this definition never blocks an upload.
    /// </summary>
    public override bool CanUpload(UploadPluginBase uploader)
    {
        return true;
    }

    public override void ProcessFiles(UploadPluginBase uploader, List<PluginWeb_File> files)
    {
    }

    /// <summary>
    /// Returns false only when the file has no matching box property. For an unhandled property
    /// type the value is not stored, but true is still returned.
    /// </summary>
    public override bool TryApplyValue(UploadPluginBase uploader, PluginWeb_File file, object value, ref string error)
    {
        CAD_BoxProperty boxProperty = GetBoxProperty(file);
        if (boxProperty != null)
        {
            SetValue(boxProperty, value);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Values are cast with as, so a value of the wrong kind is stored as null instead of throwing.
    /// For example, an int passed to a Text property clears TextValue.
    /// </summary>
    private void SetValue(CAD_BoxProperty boxProperty, object value)
    {
        switch (property.PropertyType)
        {
            case PropertyTypeEnum.Text:
                boxProperty.TextValue = value as string;
                break;
            case PropertyTypeEnum.Date:
                boxProperty.DateTimeValue = value as DateTime?;
                break;
            case PropertyTypeEnum.Enum:
                boxProperty.DropdownValue = value as CAD_Dropdown;
                break;
            default:
                AppLogger.GetInstance().Log(string.Format(StringTable.Get(-417573426), property.PropertyType), null, false, true);
                break;
        }
    }

    public override string GetDisplayValue(PluginWeb_File file)
    {
        CAD_BoxProperty boxProperty = GetBoxProperty(file);
        if (boxProperty == null)
        {
            return string.Empty;
        }

        switch (property.PropertyType)
        {
            case PropertyTypeEnum.Text:
                return boxProperty.TextValue;
            case PropertyTypeEnum.Date:
                DateTime? date = boxProperty.DateTimeValue;
                // A missing date gives null, while a missing box property gives an empty string. A
                // present date is formatted with DateTime.ToString, so it follows the current
                // culture.
                return date.HasValue ? date.GetValueOrDefault().ToString() : null;
            case PropertyTypeEnum.Enum:
                // A null DropdownValue gives an empty string; a null SelectedEntry gives null.
                if (boxProperty.DropdownValue == null)
                {
                    return string.Empty;
                }
                CAD_DropdownEntry entry = boxProperty.DropdownValue.SelectedEntry;
                return entry?.ToString();
            default:
                AppLogger.GetInstance().Log(string.Format(StringTable.Get(-417573426), property.PropertyType), null, false, true);
                return string.Empty;
        }
    }
}
