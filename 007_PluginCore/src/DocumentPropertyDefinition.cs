/*
 * Defines a read-only text property that applies only to drawing items. It describes itself with a
 * fixed label, master id, maximum length and sort order, and turns that description into a
 * CAD_BoxProperty for transport. ApplyFiles fills each file's text from the drawing info that the
 * context returns for the file's Guid. GetIsEditable returns false, so TryApplyValue always takes
 * the error branch and reports an error naming the file.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class DocumentPropertyDefinition : BoxProperty
{
	/// <summary>
	/// The label is decoded once per instance and reused for DisplayValue, Name and PropertyName.
	/// </summary>
	private readonly string label = MessageCatalog.dak(ResourceDecoder.GetString(1125790162));

	public DocumentPropertyDefinition()
	{
	}

	public override string GetLabel()
	{
		return label;
	}

	public override bool GetIsEditable()
	{
		return false;
	}

	public override int GetMasterId()
	{
		return -992;
	}

	public override List<ExportItemKind> GetAssetTypes()
	{
		return new List<ExportItemKind>
		{
			ExportItemKind.Drawing
		};
	}

	public override int GetMaxLength()
	{
		return 100;
	}

	public override int GetSortOrder()
	{
		return 15;
	}

	public override PropertyTypeEnum __n3647d2653fa2e85feace7f0f()
	{
		return PropertyTypeEnum.Text;
	}

	public override CAD_BoxProperty __n6e460caacc24525d94d0c893()
	{
		CAD_BoxProperty property = new CAD_BoxProperty();
		property.DisplayValue = GetLabel();
		property.Name = GetLabel();
		property.PropertyName = GetLabel();
		property.RequiredForAssetTypes = AssetTypeConverter.jdz(GetAssetTypes());
		property.PropertyDefinitionMasterID = GetMasterId();
		property.IsEditable = GetIsEditable();
		property.PropertyType = __n3647d2653fa2e85feace7f0f();
		// Both values start null; ApplyFiles sets the text later.
		property.TextValue = null;
		property.DropdownValue = null;
		return property;
	}

	public override bool HasValues(PluginContext context)
	{
		return context.kuw().lxn().Count > 0;
	}

	public override void ApplyFiles(PluginContext context, List<PluginWeb_File> files)
	{
		foreach (PluginWeb_File file in files)
		{
			CAD_BoxProperty property = kic(file);
			// Files for which kic yields no property are skipped and get no value.
			if (property == null)
			{
				continue;
			}
			DrawingInfo3 info = context.kuw().lxp(file.Guid);
			Logger.cgp(info, ResourceDecoder.GetString(1125848397) + file.Name);
			// A null drawing info leaves TextValue null instead of throwing.
			property.TextValue = info?.oza;
		}
	}

	public override bool TryApplyValue(PluginContext context, PluginWeb_File file, object value, ref string error)
	{
		if (GetIsEditable())
		{
			kic(file).TextValue = (string)value;
			return true;
		}
		error = file.Name + ResourceDecoder.GetString(1125848368);
		return false;
	}

	public override string GetFileValue(PluginWeb_File file)
	{
		CAD_BoxProperty property = kic(file);
		if (property != null)
		{
			return property.TextValue;
		}
		return string.Empty;
	}
}
