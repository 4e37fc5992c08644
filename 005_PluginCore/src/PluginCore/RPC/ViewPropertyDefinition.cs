/*
 * Carries the settings of one property definition as a mutable object with no logic of its own.
 * Every member is a get/set pair over a field or an auto-property, and no setter validates,
 * converts or raises change notification. Identifiers come in two kinds: plain int fields that
 * start at 0, so an unset ID cannot be told from a real 0, and int? fields that start at null to
 * mark absence. Every string and list starts as null, and the list setters store the caller's
 * reference. Through Children, instances can nest into a tree of the same type.
 */
#region Namespaces
using SPFCore;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
#endregion

namespace PluginCore.RPC
{
    /// <summary>
    /// Hidden from COM clients even if the assembly as a whole is COM-visible.
    /// </summary>
    [ComVisible(false)]
    public class ViewPropertyDefinition
    {
        /// <summary>
        /// Starts at 0, so a freshly built instance that never had ID set reads the same as one
        /// with a stored ID of 0.
        /// </summary>
        int id = 0;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        int masterID = 0;
        public int MasterID
        {
            get { return masterID; }
            set { masterID = value; }
        }

        int parentMasterID = 0;
        public int ParentMasterID
        {
            get { return parentMasterID; }
            set { parentMasterID = value; }
        }

        int commitLogID = 0;
        public int CommitLogID
        {
            get { return commitLogID; }
            set { commitLogID = value; }
        }

        int projectTemplateID = 0;
        public int ProjectTemplateID
        {
            get { return projectTemplateID; }
            set { projectTemplateID = value; }
        }


        string name = null;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        bool isDeleted = false;
        public bool IsDeleted
        {
            get { return isDeleted; }
            set { isDeleted = value; }
        }

        bool isActive = false;
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        bool isVariable = false;
        public bool IsVariable
        {
            get { return isVariable; }
            set { isVariable = value; }
        }

        /// <summary>
        /// No initializer, so ValueType starts at the enum's zero value until a caller sets it.
        /// </summary>
        PropertyTypeEnum valueType;
        public PropertyTypeEnum ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }

        /// <summary>
        /// Like ValueType, Usage starts at the zero value of PropertyUsageEnum.
        /// </summary>
        PropertyUsageEnum usage;
        public PropertyUsageEnum Usage
        {
            get { return usage; }
            set { usage = value; }
        }

        string valueDefinition = null;
        public string ValueDefinition
        {
            get { return valueDefinition; }
            set { valueDefinition = value; }
        }

        int order = 0;
        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        /// <summary>
        /// Null means no value has been assigned; unlike the plain int IDs above, 0 here is a
        /// distinct value from null.
        /// </summary>
        int? typeID = null;
        public int? TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }

        int? tenderID = null;
        public int? TenderID
        {
            get { return tenderID; }
            set { tenderID = value; }
        }

        int? namingElementID = null;
        public int? NamingElementID
        {
            get { return namingElementID; }
            set { namingElementID = value; }
        }

        int? paymentAgreementID = null;
        public int? PaymentAgreementID
        {
            get { return paymentAgreementID; }
            set { paymentAgreementID = value; }
        }

        string legacyID = null;
        public string LegacyID
        {
            get { return legacyID; }
            set { legacyID = value; }
        }

        string matchName = null;
        public string MatchName
        {
            get { return matchName; }
            set { matchName = value; }
        }

        /// <summary>
        /// Null by default rather than empty, so readers must check for null before iterating. The
        /// setter keeps the list reference it is given, so later changes to that list show through
        /// this property.
        /// </summary>
        List<EnumerationItem> enumListItems = null;
        public List<EnumerationItem> EnumListItems
        {
            get { return enumListItems; }
            set { enumListItems = value; }
        }

        /// <summary>
        /// Holds a separate list with its own item type, independent of EnumListItems; setting one
        /// does not touch the other.
        /// </summary>
        private List<EnumerationItemSafety> enumListItemsSafety = null;
        /// <summary>
        /// DataMember with IsRequired false marks this member as optional for data-contract
        /// serialization.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<EnumerationItemSafety> EnumListItemsSafety
        {
            get { return enumListItemsSafety; }
            set { enumListItemsSafety = value; }
        }

        string defaultValue = null;
        public string DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        /// <summary>
        /// Starts at 0, the same value an explicitly stored 0 would have.
        /// </summary>
        int columnInCOBie = 0;
        public int ColumnInCOBie
        {
            get { return columnInCOBie; }
            set { columnInCOBie = value; }
        }

        /// <summary>
        /// Null until set, so an absent project can be told apart from any stored number.
        /// </summary>
        private int? projectID = null;
        [DataMember(IsRequired = false)]
        public int? ProjectID
        {
            get { return projectID; }
            set { projectID = value; }
        }

        string nameInCOBie = null;
        public string NameInCOBie
        {
            get { return nameInCOBie; }
            set { nameInCOBie = value; }
        }

        bool isRequired = false;
        public bool IsRequired
        {
            get { return isRequired; }
            set { isRequired = value; }
        }

        bool isRequiredOnClose = false;
        public bool IsRequiredOnClose
        {
            get { return isRequiredOnClose; }
            set { isRequiredOnClose = value; }
        }

        bool summationEnabled = false;
        public bool SummationEnabled
        {
            get { return summationEnabled; }
            set { summationEnabled = value; }
        }

        bool containsCorruptData = false;
        public bool ContainsCorruptData
        {
            get { return containsCorruptData; }
            set { containsCorruptData = value; }
        }

        /// <summary>
        /// No initializer, so TenderType starts at the zero value of TenderPropertyTypeEnum.
        /// </summary>
        TenderPropertyTypeEnum tenderType;
        public TenderPropertyTypeEnum TenderType
        {
            get { return tenderType; }
            set { tenderType = value; }
        }

        bool isSelected = false;
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        string description = null;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Null by default; like the other list properties, the setter stores the given reference.
        /// </summary>
        List<RemoteDescriptionFile> descriptionFiles = null;
        public List<RemoteDescriptionFile> DescriptionFiles
        {
            get { return descriptionFiles; }
            set { descriptionFiles = value; }
        }

        bool requiredOnHandover = false;
        /// <summary>
        /// The public name starts in lower case and differs from its backing field; callers and any
        /// name-based serializer see isRequiredAtHandover.
        /// </summary>
        public bool isRequiredAtHandover
        {
            get { return requiredOnHandover; }
            set { requiredOnHandover = value; }
        }

        int columnWidth = 0;
        public int ColumnWidth
        {
            get { return columnWidth; }
            set { columnWidth = value; }
        }

        bool showInList = false;
        public bool ShowInList
        {
            get { return showInList; }
            set { showInList = value; }
        }

        bool isHardcoded = false;
        public bool IsHardcoded
        {
            get { return isHardcoded; }
            set { isHardcoded = value; }
        }

        bool canBeDeleted = false;
        public bool CanBeDeleted
        {
            get { return canBeDeleted; }
            set { canBeDeleted = value; }
        }

        bool isSystemProperty = false;
        public bool IsSystemProperty
        {
            get { return isSystemProperty; }
            set { isSystemProperty = value; }
        }

        bool isImportable = false;
        public bool IsImportable
        {
            get { return isImportable; }
            set { isImportable = value; }
        }

        bool enabledOnDrawings = false;
        public bool EnabledOnDrawings
        {
            get { return enabledOnDrawings; }
            set { enabledOnDrawings = value; }
        }

        bool enabledOnDocuments = false;
        public bool EnabledOnDocuments
        {
            get { return enabledOnDocuments; }
            set { enabledOnDocuments = value; }
        }

        /// <summary>
        /// The Enabled flags for drawings, documents and models are independent booleans, each
        /// starting false.
        /// </summary>
        bool enabledOnModels = false;
        public bool EnabledOnModels
        {
            get { return enabledOnModels; }
            set { enabledOnModels = value; }
        }

        /// <summary>
        /// The Required flags are separate fields from the Enabled ones; nothing in this class ties
        /// a Required flag to its matching Enabled flag.
        /// </summary>
        bool requiredOnDrawings = false;
        public bool RequiredOnDrawings
        {
            get { return requiredOnDrawings; }
            set { requiredOnDrawings = value; }
        }

        bool requiredOnDocuments = false;
        public bool RequiredOnDocuments
        {
            get { return requiredOnDocuments; }
            set { requiredOnDocuments = value; }
        }

        bool requiredOnModels = false;
        public bool RequiredOnModels
        {
            get { return requiredOnModels; }
            set { requiredOnModels = value; }
        }

        /// <summary>
        /// Null by default, not an empty list; check for null before reading.
        /// </summary>
        List<string> conditionValues = null;
        public List<string> ConditionValues
        {
            get { return conditionValues; }
            set { conditionValues = value; }
        }

        /// <summary>
        /// Lets a definition hold definitions of its own type, forming a tree; a null list and an
        /// empty list are different states to readers.
        /// </summary>
        List<ViewPropertyDefinition> children = null;
        public List<ViewPropertyDefinition> Children
        {
            get { return children; }
            set { children = value; }
        }

        /// <summary>
        /// Auto-property that starts at null until a caller sets it.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? CopiedFromMasterID { get; set; }

        /// <summary>
        /// Starts at the zero value of UnitTypeEnum; CustomUnit below starts at null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public UnitTypeEnum UnitType { get; set; }

        [DataMember(IsRequired = false)]
        public string CustomUnit { get; set; }
    }
}
