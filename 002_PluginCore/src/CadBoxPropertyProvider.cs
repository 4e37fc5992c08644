/*
 * Describes one text box property for uploaded files: a translated display name, a fixed property
 * definition id, four required asset types and a file count range of 1 to 225. CreateBoxProperty
 * packs these into a CAD_BoxProperty with no value yet. ApplyToFiles fills each file's matching
 * property with the file name, and GetDisplayPath reads that value back.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;

internal sealed class CadBoxPropertyProvider : FileUploadPolicy {
    /// <summary>
    /// Translated once per instance and used alike as display value, name and property name.
    /// </summary>
    private readonly string propertyName = SettingsCatalog.Translate("FACZP_IFC_Ontology");

    public CadBoxPropertyProvider() : base() { }

    public override string GetDisplayName() {
        return this.propertyName;
    }

    public override bool RequiresFolder() {
        return false;
    }

    public override int GetPropertyDefinitionId() {
        return -991;
    }

    public override List<AssetType> GetAssetTypes() {
        return new List<AssetType> {
            AssetType.Model,
            AssetType.IFC,
            AssetType.Drawing,
            AssetType.View
        };
    }

    public override int GetMaxFileCount() {
        return 225;
    }

    public override int GetMinFileCount() {
        return 1;
    }

    public override PropertyTypeEnum GetPropertyType() {
        return PropertyTypeEnum.Text;
    }

    /// <summary>
    /// IsEditable takes the result of RequiresFolder, so the property is created as not editable.
    /// </summary>
    public override CAD_BoxProperty CreateBoxProperty() {
        return new CAD_BoxProperty {
            DisplayValue = this.GetDisplayName(),
            Name = this.GetDisplayName(),
            PropertyName = this.GetDisplayName(),
            RequiredForAssetTypes = AssetTypeConversions.ToAssetTypes(this.GetAssetTypes()),
            PropertyDefinitionMasterID = this.GetPropertyDefinitionId(),
            IsEditable = this.RequiresFolder(),
            PropertyType = this.GetPropertyType(),
            TextValue = null,
            DropdownValue = null
        };
    }

    public override bool CanApply(UploadControllerBase controller) {
        return true;
    }

    /// <summary>
    /// Files without a matching property are skipped. A failure while assigning is logged with the
    /// file name, and the loop goes on.
    /// </summary>
    public override void ApplyToFiles(UploadControllerBase controller, List<PluginWeb_File> updateFiles) {
        foreach (PluginWeb_File pluginWeb_File in updateFiles) {
            CAD_BoxProperty cAD_BoxProperty = this.FindBoxProperty(pluginWeb_File);
            if (cAD_BoxProperty != null) {
                try {
                    cAD_BoxProperty.TextValue = pluginWeb_File.Name;
                } catch (Exception ex) {
                    ErrorLogger.GetInstance().Log("Error converting file name to string: " + pluginWeb_File.FileName, ex, false, false);
                }
            }
        }
    }
    /// <summary>
    /// Because RequiresFolder returns false, this sets errMsg and returns false on every call
    /// before reaching the assignment below.
    /// </summary>
    public override bool TryValidateFile(UploadControllerBase controller, PluginWeb_File file, object newValue, ref string errMsg) {
        if (!this.RequiresFolder()) {
            errMsg = file.Name + " is not an editable file type.";
            return false;
        }

        string text = Convert.ToString(newValue);
        CAD_BoxProperty cAD_BoxProperty = this.FindBoxProperty(file);
        if (cAD_BoxProperty != null) {
            cAD_BoxProperty.TextValue = text;

            return true;
        } else {
            return false;
        }
    }
    /// <summary>
    /// Returns null and logs an error when the file has no matching property.
    /// </summary>
    public override string GetDisplayPath(PluginWeb_File file) {
        CAD_BoxProperty cAD_BoxProperty = this.FindBoxProperty(file);
        if (cAD_BoxProperty != null) {
            return cAD_BoxProperty.TextValue;
        }

        ErrorLogger.GetInstance().Log("Can't get property value with Property_Definition_Master_ID: " + file.Guid + " because it was not found.", null, true, true);
        return null;
    }
}
