/// <summary>
/// Defines a date-typed upload property for model, IFC, drawing and view assets. CreateBoxProperty
/// builds the property descriptor from the class's own getters. ApplyToFiles fills each file's
/// matching property with its parsed last-upload date. GetDisplayPath turns that stored date back
/// into text.
/// </summary>
internal sealed class FileDatePropertyProvider : FileUploadPolicy {
	private readonly string displayName = SettingsCatalog.Translate("This plugin identifies services that are not on the expected level and/or are outside the floorplate boundaries, and renames as necessary. Users are advised to verify the results of the query at the highest detail view of the model");

	public FileDatePropertyProvider() {
	}

	public override string GetDisplayName() {
		return displayName;
	}

	public override bool RequiresFolder() {
		return false;
	}

	public override int GetPropertyDefinitionId() {
		return -989;
	}

	public override System.Collections.Generic.List<AssetType> GetAssetTypes() {
		return new System.Collections.Generic.List<AssetType> {AssetType.Model, AssetType.IFC, AssetType.Drawing, AssetType.View};
	}

	public override int GetMaxFileCount() {
		return 175;
	}

	public override int GetMinFileCount() {
		return 4;
	}

	public override PluginCore.RPC.PropertyTypeEnum GetPropertyType() {
		return PluginCore.RPC.PropertyTypeEnum.Date;
	}

	public override PluginCore.RPC.CAD_BoxProperty CreateBoxProperty() {
		PluginCore.RPC.CAD_BoxProperty property = new PluginCore.RPC.CAD_BoxProperty();
		// Display value, name and property name all reuse the translated display text, so the
		// three always match.
		property.DisplayValue = GetDisplayName();
		property.Name = GetDisplayName();
		property.PropertyName = GetDisplayName();
		property.RequiredForAssetTypes = AssetTypeConversions.ToAssetTypes(GetAssetTypes());
		property.PropertyDefinitionMasterID = GetPropertyDefinitionId();
		property.IsEditable = RequiresFolder();
		property.PropertyType = GetPropertyType();
		// Text and dropdown values are cleared because the property is date-typed; the date itself
		// is filled in later by ApplyToFiles.
		property.TextValue = null;
		property.DropdownValue = null;
		return property;
	}

	public override bool CanApply(UploadControllerBase controller) {
		return true;
	}

	public override void ApplyToFiles(UploadControllerBase controller, System.Collections.Generic.List<PluginCore.Upload.RPC.Models.PluginWeb_File> files) {
		foreach (PluginCore.Upload.RPC.Models.PluginWeb_File file in files) {
			// Files for which FindBoxProperty returns no property are skipped, so one unmatched
			// file does not stop the rest.
			PluginCore.RPC.CAD_BoxProperty property = FindBoxProperty(file);
			if (property == null) {
				continue;
			}
			try {
				// TryParse reads LastUpload with the current culture; a null or unparseable string
				// returns false and leaves any earlier DateTimeValue unchanged.
				if (System.DateTime.TryParse(file.LastUpload, out var uploadDate)) {
					property.DateTimeValue = uploadDate;
				}
			} catch (System.Exception ex) {
				ErrorLogger.GetInstance().Log("Failed to parse date for file " + file.FileName, ex, false, false);
			}
		}
	}

	public override bool TryValidateFile(UploadControllerBase controller, PluginCore.Upload.RPC.Models.PluginWeb_File file, object value, ref string error) {
		if (RequiresFolder()) {
			return true;
		}
		error = file.Name + " does not have a value";
		return false;
	}

	public override string GetDisplayPath(PluginCore.Upload.RPC.Models.PluginWeb_File file) {
		PluginCore.RPC.CAD_BoxProperty property = FindBoxProperty(file);
		if (property != null) {
			System.Nullable<System.DateTime> dateValue = property.DateTimeValue;
			if (!dateValue.HasValue) {
				return null;
			}
			System.DateTime date = dateValue.GetValueOrDefault();
			// Formats with the current culture's default date-and-time pattern; a file with no
			// property or no stored date yields null instead.
			return date.ToString();
		}
		return null;
	}
}
