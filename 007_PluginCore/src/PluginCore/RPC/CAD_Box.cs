/*
 * Plain data shapes for box uploads. CAD_BoxUploadData gathers columns, folders, properties and
 * package items. Each CAD_BoxProperty carries its value in separate text, date and dropdown slots
 * next to its PropertyType. A CAD_Dropdown holds its entries together with selected and original
 * keys. None of these types has behaviour of its own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;


namespace PluginCore.RPC
{
	/// <summary>
	/// ComVisible(false) keeps this type out of COM type libraries and registration even when the
	/// assembly itself is COM-visible.
	/// </summary>
	[ComVisible(false)]
	public class CAD_BoxProperty
	{
		public DateTime? DummyDateTime { get; set; }
		public List<string> DropdownValues { get; set; }
		public string PropertyName { get; set; }
		public bool IsEditable { get; set; }
		public bool IsEdited { get; set; }
		public string Name { get; set; }
		public int PropertyDefinitionMasterID { get; set; }
		public PropertyTypeEnum PropertyType { get; set; }
		public string DisplayValue { get; set; }
		public string TextValue { get; set; }
		public DateTime? DateTimeValue { get; set; }
		public CAD_Dropdown DropdownValue { get; set; }
		public bool Hidden { get; set; }
		public List<AssetTypeEnum> RequiredForAssetTypes { get; set; }
	}

	[ComVisible(false)]
	public class CAD_BoxUploadData
	{
		public List<PririLorColumn> Columns { get; set; }
		public List<PririLorFolder> Folders { get; set; }
		public List<CAD_BoxProperty> Properties { get; set; }

		[DataMember(IsRequired = false)]
		public bool ShowStatusColumn { get; set; }

		[DataMember(IsRequired = false)]
		public List<PririLorPackageUploadItem> PackageUploadItems { get; set; }

		[DataMember(IsRequired = false)]
		public bool PackageRequired { get; set; }
	}

	[ComVisible(false)]
	public class CAD_Dropdown
	{
		public string Value { get; set; }
		/// <summary>
		/// Nullable keys let a dropdown carry no selected key or no original key.
		/// </summary>
		public int? SelectedKey { get; set; }
		public int? OriginalKey { get; set; }
		public CAD_DropdownEntry SelectedEntry { get; set; }
		public List<CAD_DropdownEntry> Entries { get; set; }
	}

	[ComVisible(false)]
	public class CAD_DropdownEntry
	{
		public int? Key { get; set; }
		public string DisplayValue { get; set; }
		public string Details { get; set; }
		public string Id { get; set; }
	}
}
