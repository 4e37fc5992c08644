/*
 * Describes an upload policy for one text property, found on each file by a fixed definition id
 * and required for drawing and view assets. CreateBoxProperty builds an empty copy of that
 * property from the policy's getters. CanApply looks through the controller state's uploaded files
 * for a non-blank value. ApplyToFiles fills values from the layout controller's discipline
 * selection, and TryValidateFile writes a checked value. ReadTextValue and GetDisplayPath read the
 * stored text back.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;

internal sealed class CadBoxPropertyBuilder : FileUploadPolicy
{
    /// <summary>
    /// Set once when the type is first used, by translating a decoded string; all three name fields
    /// of a created property reuse it.
    /// </summary>
    public static readonly string DisplayName = SettingsCatalog.Translate(StringResolver.Decode(344067597));
    /// <summary>
    /// Lookup key that ties this policy to the matching property on every file; the static
    /// ReadTextValue needs it without an instance.
    /// </summary>
    public static readonly int PropertyDefinitionId = -993;

    // -----------------------------------

    public override string GetDisplayName() { return DisplayName; }
    public override bool RequiresFolder() { return false; }
    public override int GetPropertyDefinitionId() { return PropertyDefinitionId; }
    public override List<AssetType> GetAssetTypes() { return new List<AssetType>() { AssetType.Drawing, AssetType.View }; }
    public override int GetMinFileCount() { return 20; }
    public override int GetMaxFileCount() { return 100; }
    public override PropertyTypeEnum GetPropertyType() { return PropertyTypeEnum.Text; }

    /// <summary>
    /// Each call returns a new object with both values null, so no text or dropdown choice is
    /// filled in before upload.
    /// </summary>
    public override CAD_BoxProperty CreateBoxProperty()
    {
        CAD_BoxProperty property = new CAD_BoxProperty();
        property.DisplayValue = GetDisplayName();
        property.Name = GetDisplayName();
        property.PropertyName = GetDisplayName();
        property.RequiredForAssetTypes = AssetTypeConversions.ToAssetTypes(GetAssetTypes());
        property.PropertyDefinitionMasterID = GetPropertyDefinitionId();
        property.IsEditable = RequiresFolder();
        property.PropertyType = GetPropertyType();
        property.TextValue = null;
        property.DropdownValue = null;
        return property;
    }

    /// <summary>
    /// A null file goes through ?. and gives null, as does a file with no property or no text.
    /// </summary>
    public static string ReadTextValue(PluginWeb_File file)
    {
        CAD_BoxProperty property = file?.GetPropertyIfExists(PropertyDefinitionId);
        if (property != null && property.TextValue != null)
        {
            return property.TextValue;
        }
        return null;
    }

    //if one or more files contain the property with a value, return true because it is allowed.
    public override bool CanApply(UploadControllerBase config)
    {
        // Returns at the first non-blank value; whitespace-only text counts as empty, and an empty
        // upload list gives false.
        foreach (PluginWeb_File file in config.GetState().UploadedFiles)
        {
            CAD_BoxProperty filetemplateProperty = file.GetPropertyIfExists(this.GetPropertyDefinitionId());
            if (filetemplateProperty == null)
            {
                continue;
            }
            if (!(String.IsNullOrWhiteSpace(filetemplateProperty.TextValue)))
            {
                return true;
            }
        }
        return false;
    }

    public override void ApplyToFiles(UploadControllerBase config, List<PluginWeb_File> files)
    {
        // With no selection, no file is changed.
        PluginWeb_DisciplineSelection disciplineSelection = config.GetState().GetLayoutController().GetSelection();
        if (disciplineSelection == null)
        {
            return;
        }
        foreach (PluginWeb_File file in files)
        {
            // Files without the property are skipped and keep their state.
            CAD_BoxProperty first = FindBoxProperty(file);
            if (first == null)
            {
                continue;
            }
            //use the same the synchpoint on all contents.
            if(disciplineSelection.ConstantSubDiscipline)
            {
                // Constant mode wins: every file gets the same value and per-file resolution is
                // skipped.
                first.TextValue = disciplineSelection.ConstantValueSubDiscipline;
                continue;
            }

            // Each file's value is resolved from its Guid and the selected sub-discipline; when
            // that selection is blank, the existing text stays.
            if (!String.IsNullOrWhiteSpace(disciplineSelection.SubDiscipline))
            {
                first.TextValue =
                    config.GetHostContext().TryResolve(
                        file.Guid,
                        disciplineSelection.SubDiscipline
                    );
            }
        }
    }
    /// <summary>
    /// Writes the value only when both checks pass; on failure errorBody holds the message and the
    /// property is left untouched.
    /// </summary>
    public override bool TryValidateFile(UploadControllerBase config, PluginWeb_File file, object value, ref string errorBody)
    {
        CAD_BoxProperty property = FindBoxProperty(file);
        if (property == null)
        {
            errorBody = file.Name + StringResolver.Decode(344129692);
            return false;
        }
        // Convert.ToString turns a null value into an empty string, so null fails the blank check
        // below.
        string decodedValue = Convert.ToString(value);
        if (String.IsNullOrWhiteSpace(decodedValue))
        {
            errorBody = StringResolver.Decode(344129697);
            return false;
        }
        property.TextValue = decodedValue;
        return true;
    }
    /// <summary>
    /// Gives the raw stored text, or null when the file lacks the property.
    /// </summary>
    public override string GetDisplayPath(PluginWeb_File file)
    {
        CAD_BoxProperty property = FindBoxProperty(file);
        if (property != null)
        {
            return property.TextValue;
        }
        return null;
    }
}
