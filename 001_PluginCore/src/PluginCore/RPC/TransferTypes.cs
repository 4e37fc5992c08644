namespace PluginCore.RPC
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	#region
	using System.Runtime.Serialization;
	#endregion

	#region
	using System.Runtime.InteropServices;
	using System.Windows;

	using Autodesk.Revit.UI;
	using IFCExportUI;
	#endregion

	/// <summary>
	/// Hidden from COM even if the assembly is COM-visible, so this record is only exchanged
	/// through .NET serialization. The class has no DataContract attribute, so
	/// DataContractSerializer treats it as a plain type: every public read/write property is
	/// serialized, and the DataMember attributes below do not take effect.
	/// </summary>
	[ComVisible(false)]
	public class ViewPropertyDefinition
	{
		/// <summary>
		/// Identifies the property value.
		/// </summary>
		public int ID { get; set; }

		/// <summary>
		/// Identifies the master property this is inherited from.
		/// </summary>
		public int MasterID { get; set; }

		/// <summary>
		/// Identifies the parent master property of this property.
		/// </summary>
		public int ParentMasterID { get; set; }


		/// <summary>
		/// Identifies the commit that inserted the property value or last updated it.
		/// </summary>
		public int CommitLogID { get; set; }

		/// <summary>
		/// The template of property definitions this is defined in.
		/// </summary>
		public int ProjectTemplateID { get; set; }


		/// <summary>
		/// The display name of the property value.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Indicates whether or not these property values was deleted in the commit this was added or updated in.
		/// </summary>
		public bool IsDeleted { get; set; }

		/// <summary>
		/// Indicates whether or not this property should be used right now.
		/// </summary>
		public bool IsActive { get; set; }

		/// <summary>
		/// Indicates whether or not multiple values can belong to a single object.
		/// </summary>
		public bool IsVariable { get; set; }

		/// <summary>
		/// Values can be of any type. Here is a list of all available types.
		/// </summary>
		public PropertyTypeEnum ValueType { get; set; }

		/// <summary>
		/// Defines the usage of property definition.
		/// </summary>
		public PropertyUsageEnum Usage { get; set; }

		/// <summary>
		/// Depending on the usage and value type it may be only constant fields, don't have to be populated or a list of keys (ID).
		/// </summary>
		public string ValueDefinition { get; set; }


		/// <summary>
		/// Can be used to define the order in a list.
		/// </summary>
		public int Order { get; set; }

		/// <summary>
		/// Used only for one special property definition: the one that defines the object type.
		/// </summary>
		public int? TypeID { get; set; }

		/// <summary>
		/// Used only for one special property definition: CompanyID.
		/// </summary>
		public int? TenderID { get; set; }

		/// <summary>
		/// Used only for one special property definition: the ID of naming element (safety risk).
		/// </summary>
		public int? NamingElementID { get; set; }

	    /// <summary>
	    /// Deprecated.
	    /// </summary>
	    public int? PaymentAgreementID { get; set; }

	    /// <summary>
	    /// Useful to migrate property definitions in a project.
	    /// </summary>
	    public string LegacyID { get; set; }

		/// <summary>
		/// Can match the name of a Revit internal property.
		/// </summary>
		public string MatchName { get; set; }

		/// <summary>
		/// This is the list of possible items for enumerations.
		/// </summary>
		public List<EnumerationItem> EnumListItems { get; set; }

		/// <summary>
		/// List of possible values for coupled fields (Safety Synchronization only!)
		/// </summary>
		[DataMember(IsRequired = false)]
		public List<EnumerationItemSafety> EnumListItemsSafety { get; set; }

		/// <summary>
		/// Default initial value for the property definition.
		/// </summary>
		public string DefaultValue { get; set; }

		/// <summary>
		/// A COBie code defining in which format this property should be saved as.
		/// </summary>
		public int ColumnInCOBie { get; set; }

		/// <summary>
		/// Nullable, so a record without a project keeps null here rather than zero.
		/// </summary>
		[DataMember(IsRequired = false)]
		public int? ProjectID { get; set; }

		/// <summary>
		/// Name written for this property in a COBie export, next to the ColumnInCOBie code above.
		/// </summary>
		public string NameInCOBie { get; set; }

		/// <summary>
		/// Indicates whether this property is required to have a value. (Excluding BimIDs and unique identifiers)
		/// </summary>
		public bool IsRequired { get; set; }

		/// <summary>
		/// Indicates whether this property is required to have a value when closing a project.
		/// </summary>
		public bool IsRequiredOnClose { get; set; }

		/// <summary>
		/// Indicates whether the summation column is automatically generated.
		/// </summary>
		public bool SummationEnabled { get; set; }

		/// <summary>
		/// Indicates whether this property contains elements without a value (thus it is corrupted and cannot be processed right away)
		/// </summary>
		public bool ContainsCorruptData { get; set; }

		/// <summary>
		/// Non-nullable enum, so a record that leaves it unset carries the enum's zero value.
		/// </summary>
		public TenderPropertyTypeEnum TenderType { get; set; }

		/// <summary>
		/// Used to indicate in the UI which properties are selected in a pick list.
		/// </summary>
		public bool IsSelected { get; set; }

		/// <summary>
		/// Property description.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Files attached to the Description. A record may leave this list null rather than empty.
		/// </summary>
		public List<RemoteDescriptionFile> DescriptionFiles { get; set; }

		/// <summary>
		/// IsRequired has also more than one option: isRequiredAtHandover is to be used for validating before creating deliveries. for this it has to be turned off in the default property definitions.
		/// </summary>
		public bool isRequiredAtHandover { get; set; }

		/// <summary>
		/// Defines the width of the column when exporting PropertyLinks to Excel
		/// </summary>
		public int ColumnWidth { get; set; }

		/// <summary>
		/// UI flag for whether the property appears in list views. It sits beside IsSelected and
		/// has no effect on the stored value.
		/// </summary>
		public bool ShowInList { get; set; }

		/// <summary>
		/// Set for definitions built into the system rather than created by users. Read it together
		/// with CanBeDeleted and IsSystemProperty.
		/// </summary>
		public bool IsHardcoded { get; set; }

		/// <summary>
		/// Defines if the property can be removed. In some cases additional security checks should be done to ensure that the property is not used somewhere else.
		/// </summary>
		public bool CanBeDeleted { get; set; }

		/// <summary>
		/// Marks definitions the system itself relies on, as opposed to project-specific ones.
		/// </summary>
		public bool IsSystemProperty { get; set; }

		/// <summary>
		/// Whether values for this property may be filled in through an import.
		/// </summary>
		public bool IsImportable { get; set; }

		/// <summary>
		/// Indicates whether this property can be used on drawings.
		/// </summary>
		public bool EnabledOnDrawings { get; set; }

		/// <summary>
		/// Indicates whether this property can be used on documents.
		/// </summary>
		public bool EnabledOnDocuments { get; set; }


		/// <summary>
		/// Indicates whether this property can be used on models.
		/// </summary>
		public bool EnabledOnModels { get; set; }

		/// <summary>
		/// Indicates whether this property is required on drawing acceptance.
		/// </summary>
		public bool RequiredOnDrawings { get; set; }

		/// <summary>
		/// Indicates whether this property is required on documents.
		/// </summary>
		public bool RequiredOnDocuments { get; set; }

		/// <summary>
		/// Indicates whether this property is required on models.
		/// </summary>
		public bool RequiredOnModels { get; set; }

		/// <summary>
		/// used to string Condition values, returns a list of conditions needed
		/// </summary>
		public List<string> ConditionValues { get; set; }

		/// <summary>
		/// List of all children properties.
		/// </summary>
		public List<ViewPropertyDefinition> Children { get; set; }

		/// <summary>
		/// Master definition this one was copied from. Null when it was not created by copying,
		/// unlike MasterID, which is always an int.
		/// </summary>
		[DataMember(IsRequired = false)]
		public int? CopiedFromMasterID { get; set; }

		/// <summary>
		/// Non-nullable even though it is marked optional, so an absent value reads as the enum's
		/// zero member. Used together with CustomUnit.
		/// </summary>
		[DataMember(IsRequired = false)]
		public UnitTypeEnum UnitType { get; set; }

		/// <summary>
		/// Free-text unit label, for units that UnitType does not cover.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string CustomUnit { get; set; }
	}

	/// <summary>
	/// A Revit room.
	/// </summary>
	[ComVisible(false)]
	public class ViewRoom
	{
		/// <summary>
		/// Name of the room, alphanumeric
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Unique ID of the room, alfanumeric
		/// </summary>
		public string UniqueID { get; set; }
	}
}
