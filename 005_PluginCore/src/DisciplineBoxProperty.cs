/*
 * Defines a read-only text box property with the fixed id -994 for drawing and view assets, and
 * builds it as a CAD_BoxProperty with no value. Each file's value is filled later, either from the
 * upload's discipline selection through ApplyDiscipline or through TrySetValue. It is read back
 * through the static GetTextValue, which GetValueText also uses.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed partial class DisciplineBoxProperty : BasePropertyDefinition
{
    /// <summary>
    /// Resolved once during static initialization, so the text reflects the localization in effect
    /// when the type is first touched.
    /// </summary>
    public static readonly string DisplayName = Localizer.Translate(StringTable.Get(-417508272));
    public static readonly int PropertyId = -994;

    public override string GetDisplayName()
    {
        return DisplayName;
    }

    public override bool GetIsEditable()
    {
        return false;
    }

    public override int GetPropertyDefinitionId()
    {
        return PropertyId;
    }

    public override List<AssetType> GetApplicableAssetTypes()
    {
        return new List<AssetType> { AssetType.Drawing, AssetType.View };
    }

    public override int GetDisplayOrder()
    {
        return 100;
    }

    public override int GetMaxLength()
    {
        return 19;
    }

    public override PropertyTypeEnum GetPropertyType()
    {
        return PropertyTypeEnum.Text;
    }

    public override CAD_BoxProperty CreateBoxProperty()
    {
        // The display name fills all three name fields, and both value fields start null so the
        // property begins unpopulated.
        CAD_BoxProperty property = new CAD_BoxProperty();
        property.DisplayValue = GetDisplayName();
        property.Name = GetDisplayName();
        property.PropertyName = GetDisplayName();
        property.RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(GetApplicableAssetTypes());
        property.PropertyDefinitionMasterID = GetPropertyDefinitionId();
        property.IsEditable = GetIsEditable();
        property.PropertyType = GetPropertyType();
        property.TextValue = null;
        property.DropdownValue = null;
        return property;
    }

    public static string GetTextValue(PluginWeb_File file)
    {
        // Returns null when the file is null, lacks this property, or has no text yet.
        CAD_BoxProperty property = file?.GetPropertyIfExists(PropertyId);
        if (property != null && property.TextValue != null)
        {
            return property.TextValue;
        }

        return null;
    }

    /// <summary>
    /// Returns true as soon as any file in the upload carries non-blank text; whitespace-only
    /// values count as empty.
    /// </summary>
    public override bool HasPopulatedValue(UploadPluginBase upload)
    {
        foreach (PluginWeb_File file in upload.GetUploadModel().Files)
        {
            CAD_BoxProperty property = file.GetPropertyIfExists(GetPropertyDefinitionId());
            if (property == null)
            {
                continue;
            }

            if (!string.IsNullOrWhiteSpace(property.TextValue))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A constant discipline takes precedence and gives every file the same value without a
    /// per-file lookup. Otherwise each file's value is resolved from its Guid and the selected
    /// discipline. Files stay unchanged when that discipline is blank, and nothing changes when
    /// there is no selection.
    /// </summary>
    public override void ApplyDiscipline(UploadPluginBase upload, List<PluginWeb_File> files)
    {
        PluginWeb_DisciplineSelection selection = upload.GetUploadModel().GetXmlState().GetDisciplineSelection();
        if (selection == null)
        {
            return;
        }

        foreach (PluginWeb_File file in files)
        {
            CAD_BoxProperty property = GetBoxProperty(file);
            if (property == null)
            {
                continue;
            }

            if (selection.ConstantDiscipline)
            {
                property.TextValue = selection.ConstantValueDiscipline;
                continue;
            }

            if (!string.IsNullOrWhiteSpace(selection.Discipline))
            {
                property.TextValue = upload.GetSessionServices().ResolveDiscipline(file.Guid, selection.Discipline);
            }
        }
    }

    public override bool TrySetValue(UploadPluginBase upload, PluginWeb_File file, object value, ref string error)
    {
        CAD_BoxProperty property = GetBoxProperty(file);
        if (property == null)
        {
            error = file.Name + StringTable.Get(-417573086);
            return false;
        }

        // Convert.ToString turns a null value into an empty string, so null is rejected by the
        // blank check below and the existing text is kept.
        string text = Convert.ToString(value);
        if (string.IsNullOrWhiteSpace(text))
        {
            error = StringTable.Get(-417573089);
            return false;
        }

        property.TextValue = text;
        return true;
    }

    public override string GetValueText(PluginWeb_File file)
    {
        return GetTextValue(file);
    }
}
