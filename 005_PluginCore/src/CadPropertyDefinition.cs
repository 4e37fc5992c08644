/*
 * Defines a read-only text property with a localized label, required for Drawing assets.
 * CreateProperty assembles a CAD_BoxProperty from the getter methods. FillPropertyValues, GetValue
 * and TryGetValue reach each file's existing property instance through cad(file).
 * FillPropertyValues copies into it the upload model's description for that file's Guid.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

// Writes a fileProperties panel
internal sealed class CadPropertyDefinition : BasePropertyDefinition
{
	/// <summary>
	/// The label is resolved once, when the instance is constructed.
	/// </summary>
	private readonly string _label = Localizer.dbp(StringTable.cxg(-417500248));

	public CadPropertyDefinition()
	{
	}

	public override string GetLabel()
	{
		return _label;
	}

	public override bool IsEditable()
	{
		return false;
	}

	public override int GetDefinitionMasterId()
	{
		return -992;
	}

	public override List<AssetType> GetRequiredAssetTypes()
	{
		return new List<AssetType> { AssetType.Drawing };
	}

	public override int GetMaxLength()
	{
		return 100;
	}

	public override int GetSortOrder()
	{
		return 15;
	}

	public override PropertyTypeEnum GetPropertyType()
	{
		return PropertyTypeEnum.Text;
	}

	/// <summary>
	/// TextValue and DropdownValue start null; FillPropertyValues sets the text later.
	/// </summary>
	public override CAD_BoxProperty CreateProperty()
	{
		var p = new CAD_BoxProperty();
		p.DisplayValue = GetLabel();
		p.Name = GetLabel();
		p.PropertyName = GetLabel();
		p.RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(GetRequiredAssetTypes());
		p.PropertyDefinitionMasterID = GetDefinitionMasterId();
		p.IsEditable = IsEditable();
		p.PropertyType = GetPropertyType();
		p.TextValue = null;
		p.DropdownValue = null;
		return p;
	}

	public override bool HasAttachments(UploadPluginBase tokenNode)
	{
		// Must have properties
		return tokenNode.GetUploadModel().bkn().Count > 0;
	}

	public override void FillPropertyValues(UploadPluginBase tokenNode, List<PluginWeb_File> files)
	{
		//Iterate over each output file
		foreach (var file in files)
		{
			// Files for which cad returns no instance are skipped.
			var prop = this.cad(file);
			if (prop == null)
				continue;
			WebPluginData property = tokenNode.GetUploadModel().bkp(file.Guid);
			// A missing model entry is reported but does not stop the loop; the text value then
			// becomes null.
			AppLogger.ReportNullArgument(property, "Writing out Property Panel" + file.Name);
			prop.TextValue = property?.Description;
		}
	}

	public override bool TryGetValue(UploadPluginBase tokenNode, PluginWeb_File file, object value, ref string errorMessage)
	{
		// IsEditable returns false in this class, so the call reports the file as not editable and
		// returns false.
		if (this.IsEditable() == false) {
			errorMessage = file.Name + " workspace is not editable.";
			return false;
		}

		cad(file).TextValue = (String)value;
		
		return true;
	}

	//Gets the Text Value Field of the property instance in Calbedex.
	public override string GetValue(PluginWeb_File file)
	{
		// A file with no property instance yields an empty string rather than null.
		var prop = cad(file);
		if (prop != null)
			return prop.TextValue;
		return String.Empty;
	}
}
