using Autodesk.Revit.DB;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;

#region CLASSES

/// <summary>
/// Upload property carrying each file's IFC configuration as text, applied only to IFC assets.
/// </summary>
internal sealed class IfcConfigProperty : FileUploadPolicy
{
    #region FIELDS

    private readonly string displayName = SettingsCatalog.Translate(StringResolver.Decode(344133247));

    #endregion FIELDS

    public IfcConfigProperty()
    {
    }

    public override string GetDisplayName()
    {
        return this.displayName;
    }

    public override bool RequiresFolder()
    {
        return false;
    }

    public override int GetPropertyDefinitionId()
    {
        // A negative id, fixed for this property definition.
        return -998;
    }

    public override List<AssetType> GetAssetTypes()
    {
        return new List<AssetType> { AssetType.IFC };
    }

    public override int GetMaxFileCount()
    {
        return 0;
    }

    public override int GetMinFileCount()
    {
        return 0;
    }

    public override PluginCore.RPC.PropertyTypeEnum GetPropertyType()
    {
        return PluginCore.RPC.PropertyTypeEnum.Text;
    }

    public override PluginCore.RPC.CAD_BoxProperty CreateBoxProperty()
    {
        PluginCore.RPC.CAD_BoxProperty cAD_BoxProperty = new PluginCore.RPC.CAD_BoxProperty();
        cAD_BoxProperty.DisplayValue = this.GetDisplayName();
        cAD_BoxProperty.Name = this.GetDisplayName();
        cAD_BoxProperty.PropertyName = this.GetDisplayName();
        cAD_BoxProperty.PropertyDefinitionMasterID = this.GetPropertyDefinitionId();
        // Editability follows RequiresFolder, so the box property is never editable.
        cAD_BoxProperty.IsEditable = this.RequiresFolder();
        cAD_BoxProperty.PropertyType = this.GetPropertyType();
        cAD_BoxProperty.TextValue = null;
        cAD_BoxProperty.RequiredForAssetTypes = AssetTypeConversions.ToAssetTypes(this.GetAssetTypes());
        cAD_BoxProperty.DropdownValue = null;
        return cAD_BoxProperty;
    }

    public override void ApplyToFiles(UploadControllerBase controller, List<PluginWeb_File> listOfPluginWebFiles)
    {
        foreach (PluginWeb_File fileEntry in listOfPluginWebFiles)
        {
            PluginWeb_File controlFileEntry = fileEntry;
            PluginCore.RPC.CAD_BoxProperty cAD_BoxProperty = this.FindBoxProperty(controlFileEntry);
            if (cAD_BoxProperty != null)
            {
                // Files with no IFC configuration get a fixed default text instead of an empty
                // value.
                cAD_BoxProperty.TextValue = !string.IsNullOrEmpty(fileEntry.IFCConfiguration) ? fileEntry.IFCConfiguration : StringResolver.Decode(344140269);
            }
        }
    }

    /// <summary>
    /// Always false; values are set through ApplyToFiles or TrySetValue instead.
    /// </summary>
    public override bool CanApply(UploadControllerBase controller)
    {
        return false;
    }

    public override bool TryValidateFile(UploadControllerBase controller, PluginWeb_File fileEntry, object newValue, ref string exceptionMessages)
    {
        PluginCore.RPC.CAD_BoxProperty cAD_BoxProperty = this.FindBoxProperty(fileEntry);
        if (cAD_BoxProperty != null)
        {
            // Convert.ToString returns an empty string for null, so a null value clears the text
            // and does not leave it null.
            string textValue = Convert.ToString(newValue);
            cAD_BoxProperty.TextValue = textValue;
            return true;
        }
        // Fails with a message only when the file has no matching box property.
        exceptionMessages = fileEntry.Name + StringResolver.Decode(344133271);
        return false;
    }

    public override string GetDisplayPath(PluginWeb_File fileEntry)
    {
        PluginCore.RPC.CAD_BoxProperty cAD_BoxProperty = this.FindBoxProperty(fileEntry);
        if (cAD_BoxProperty != null)
        {
            return cAD_BoxProperty.TextValue;
        }
        return null;
    }
}

#endregion CLASSES
