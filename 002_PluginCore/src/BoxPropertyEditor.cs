/*
 * Adapts one CAD_BoxProperty to the FileUploadPolicy base class, so each uploaded file can carry
 * its own value for that property. The getters pass through fields of the wrapped property, except
 * the file-count pair, which return the two constructor numbers. For each file, TryValidateFile
 * finds the file's matching property with FindBoxProperty and stores an incoming value in the slot
 * chosen by the wrapped property's type. GetDisplayPath reads that same slot back as text.
 * ApplyToFiles does nothing, and CanApply returns true for every controller.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;

internal sealed class BoxPropertyEditor : FileUploadPolicy
{
    /// <summary>
    /// Template property: its PropertyType, not the per-file property's, picks which value slot is
    /// written and read.
    /// </summary>
    private readonly CAD_BoxProperty value;
    private readonly int displayOrder;
    private readonly int displayWidth;
    public BoxPropertyEditor(CAD_BoxProperty value, int displayOrder = 99, int displayWidth = 100)
    {
        this.value = value;
        this.displayOrder = displayOrder;
        this.displayWidth = displayWidth;
    }


    public override string GetDisplayName() { return value.PropertyName; }
    public override bool RequiresFolder() { return value.IsEditable; }
    public override int GetPropertyDefinitionId() { return value.PropertyDefinitionMasterID; }
    public override List<AssetType> GetAssetTypes() { return AssetTypeConversions.ToAssetKinds(value.RequiredForAssetTypes); }
    public override int GetMinFileCount() { return displayOrder; }
    public override int GetMaxFileCount() { return displayWidth; }
    public override PropertyTypeEnum GetPropertyType() { return value.PropertyType; }
    public override bool CanApply(UploadControllerBase iOModel) { return true; }
    /// <summary>
    /// A new, empty property of the wrapped property's definition, so each file gets its own.
    /// </summary>
    public override CAD_BoxProperty CreateBoxProperty()
    {
        // Only TextValue and DropdownValue are cleared here; DateTimeValue is not assigned, so it
        // keeps whatever a fresh CAD_BoxProperty starts with.
        return new CAD_BoxProperty()
        {
            DisplayValue = value.DisplayValue,
            Name = value.Name,
            PropertyName = value.PropertyName,
            RequiredForAssetTypes = value.RequiredForAssetTypes,
            PropertyDefinitionMasterID = value.PropertyDefinitionMasterID,
            IsEditable = value.IsEditable,
            PropertyType = value.PropertyType,
            TextValue = null,
            DropdownValue = null,
        };
    }




    public override void ApplyToFiles(UploadControllerBase iOModel, List<PluginWeb_File> pluginWebFiles) { }
    /// <summary>
    /// Returns false, changing nothing, when the file has no matching property. Otherwise it
    /// returns true after the store, even when the type is unsupported and the setter only logs.
    /// debugMsg is never written.
    /// </summary>
    public override bool TryValidateFile(UploadControllerBase iOModel, PluginWeb_File pluginWebFile, object revitValue, ref string debugMsg)
    {
        var aspropertyValue = FindBoxProperty(pluginWebFile);
        if (aspropertyValue != null)
        {
            SetBasicPropertyValue(aspropertyValue, revitValue);
            return true;
        }
        return false;
    }


    /// <summary>
    /// The as-casts turn a value of the wrong runtime type into null instead of throwing, so a Text
    /// property given the integer 5 ends with TextValue null. A boxed DateTime converts to
    /// DateTime? normally. Any other property type is logged through ErrorLogger and leaves the
    /// property unchanged.
    /// </summary>
    private void SetBasicPropertyValue(CAD_BoxProperty basicProperty, object propValue)
    {
        switch (this.value.PropertyType)
        {
            case PropertyTypeEnum.Text:
                basicProperty.TextValue = propValue as string;
                break;
            case PropertyTypeEnum.Date:
                basicProperty.DateTimeValue = propValue as DateTime?;
                break;
            case PropertyTypeEnum.Enum:
                basicProperty.DropdownValue = propValue as CAD_Dropdown;
                break;
            default:
                ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344130160), this.value.PropertyType), null, false, true);
                break;
        }

    }

    /// <summary>
    /// Can return null as well as an empty string. Text returns TextValue as stored, and Date or
    /// Enum give null when the date, dropdown or selected entry is missing. Dates use
    /// DateTime.ToString, so the text follows the current culture.
    /// </summary>
    public override string GetDisplayPath(PluginWeb_File pluginWebFile)
    {
        var basicProperty = FindBoxProperty(pluginWebFile);
        if (basicProperty == null)
        {
            return string.Empty;
        }

        switch (this.value.PropertyType)
        {
            case PropertyTypeEnum.Text:
                return basicProperty.TextValue;

            case PropertyTypeEnum.Date:
                return basicProperty.DateTimeValue?.ToString();
            case PropertyTypeEnum.Enum:
                return basicProperty.DropdownValue?.SelectedEntry?.ToString();
            default:
                ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344130160), this.value.PropertyType), null, false, true);
                break;
        }
        return string.Empty;

    }


}
