/*
 * Defines an upload policy for a text property with master definition id -994, required for
 * drawings and views. CreateBoxProperty builds the property from the policy's own getters.
 * ApplyToFiles fills each file's value from the layout controller's discipline selection. CanApply
 * reports whether any uploaded file already has a non-blank value, and TryValidateFile checks a
 * user-entered value before storing it.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;

internal sealed class PropertyProvider : FileUploadPolicy
{
	public override string GetDisplayName()
	{
		return PropertyProvider.Label;
	}

	public override bool RequiresFolder()
	{
		return false;
	}

	public override int GetPropertyDefinitionId()
	{
		return PropertyProvider.MasterPropertyId;
	}

	public override List<AssetType> GetAssetTypes()
	{
		return new List<AssetType>
		{
			AssetType.Drawing,
			AssetType.View
		};
	}

	public override int GetMaxFileCount()
	{
		return 100;
	}

	public override int GetMinFileCount()
	{
		// The upload page takes this as the column's sort priority (PluginColumnFromBoxProperty).
		return 19;
	}

	public override PropertyTypeEnum GetPropertyType()
	{
		return PropertyTypeEnum.Text;
	}

	public override CAD_BoxProperty CreateBoxProperty()
	{
		// IsEditable comes from RequiresFolder, which returns false, so the built property is not
		// editable. The name, display value and property name all use the translated label.
		return new CAD_BoxProperty
		{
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

	public static string ReadPropertyText(PluginWeb_File file)
	{
		// -994 equals MasterPropertyId. A null file, a missing property or missing text all give
		// null.
		CAD_BoxProperty propertyIfExists = file?.GetPropertyIfExists(-994);
		if (propertyIfExists != null && propertyIfExists.TextValue != null)
		{
			return propertyIfExists.TextValue;
		}
		return null;
	}

	public override bool CanApply(UploadControllerBase controller)
	{
		foreach (PluginWeb_File file in controller.GetState().UploadedFiles)
		{
			CAD_BoxProperty cad_BoxProperty = file.GetPropertyIfExists(this.GetPropertyDefinitionId());
			if (cad_BoxProperty != null && !string.IsNullOrWhiteSpace(cad_BoxProperty.TextValue))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// With no selection nothing changes. A constant discipline copies its value to every matched
	/// file. Otherwise a non-blank discipline is resolved per file Guid through the host context,
	/// and a blank one leaves the values untouched.
	/// </summary>
	public override void ApplyToFiles(UploadControllerBase controller, List<PluginWeb_File> files)
	{
		PluginWeb_DisciplineSelection pluginWeb_DisciplineSelection = controller.GetState().GetLayoutController().GetSelection();
		if (pluginWeb_DisciplineSelection == null)
		{
			return;
		}
		foreach (PluginWeb_File pluginWeb_File in files)
		{
			CAD_BoxProperty cad_BoxProperty = this.FindBoxProperty(pluginWeb_File);
			if (cad_BoxProperty != null)
			{
				if (pluginWeb_DisciplineSelection.ConstantDiscipline)
				{
					cad_BoxProperty.TextValue = pluginWeb_DisciplineSelection.ConstantValueDiscipline;
				}
				else if (!string.IsNullOrWhiteSpace(pluginWeb_DisciplineSelection.Discipline))
				{
					cad_BoxProperty.TextValue = controller.GetHostContext().TryResolve(pluginWeb_File.Guid, pluginWeb_DisciplineSelection.Discipline);
				}
			}
		}
	}

	public override bool TryValidateFile(UploadControllerBase controller, PluginWeb_File pluginWeb_File, object obj_value, ref string problem)
	{
		CAD_BoxProperty cad_BoxProperty = this.FindBoxProperty(pluginWeb_File);
		if (cad_BoxProperty == null)
		{
			problem = pluginWeb_File.Name + StringResolver.Decode(344129692);
			return false;
		}
		// Convert.ToString turns a null value into an empty string, so the blank check below
		// rejects null.
		string text = Convert.ToString(obj_value);
		if (string.IsNullOrWhiteSpace(text))
		{
			problem = StringResolver.Decode(344129697);
			return false;
		}
		cad_BoxProperty.TextValue = text;
		return true;
	}

	public override string GetDisplayPath(PluginWeb_File pluginWeb_File)
	{
		return PropertyProvider.ReadPropertyText(pluginWeb_File);
	}

	/// <summary>
	/// Translated once, when the type is first initialized.
	/// </summary>
	public static readonly string Label = SettingsCatalog.Translate(StringResolver.Decode(344065006));

	public static readonly int MasterPropertyId = -994;
}
