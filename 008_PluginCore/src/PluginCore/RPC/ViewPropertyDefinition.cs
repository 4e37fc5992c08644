/*
 * Describes one property definition as a mutable record, where each private field has exactly one
 * public property whose getter returns it and whose setter overwrites it. Definitions nest through
 * Children, a list of the same type. They also carry integer links such as MasterID and
 * ParentMasterID, which the class stores without relating them to that list. No constructor is
 * declared, so strings and lists start null, nullable IDs start null, ints start at 0, bools at
 * false and enums at their zero value until callers assign them. ComVisible(false) keeps the type
 * out of COM, and five properties carry DataMember(IsRequired = false).
 */
using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;
using System.Runtime.Serialization;
namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) hides this type from COM clients even when the assembly as a whole is
    /// exposed; .NET callers are unaffected.
    /// </summary>
    [ComVisible(false)]
    public class ViewPropertyDefinition
    {
        /// <summary>
        /// Exposed as ID; being a plain int, an unset value of 0 cannot be told apart from an
        /// assigned 0, and the same holds for the other non-nullable int IDs below.
        /// </summary>
        private int id;

        /// <summary>
        /// MasterID and ParentMasterID relate definitions by value only: a definition whose
        /// ParentMasterID is 7 need not sit in the Children list of the definition whose MasterID
        /// is 7, and nothing here checks that such a definition exists.
        /// </summary>
        private int masterId;

        private int parentMasterId;

        private int commitLogId;

        private int projectTemplateId;

        private string name;

        private bool isDeleted;

        private bool isActive;

        private bool isVariable;

        /// <summary>
        /// Enum fields start at the enum's zero value, not at a chosen default, because nothing
        /// here initializes them.
        /// </summary>
        private PropertyTypeEnum valueType;

        private PropertyUsageEnum usage;

        private string valueDefinition;

        private int order;

        /// <summary>
        /// Reading .Value on a nullable ID while it is null throws InvalidOperationException, so
        /// callers test HasValue or use GetValueOrDefault first.
        /// </summary>
        private int? typeId;

        private int? tenderId;

        private int? namingElementId;

        private int? paymentAgreementId;

        private string legacyId;

        private string matchName;

        /// <summary>
        /// List fields start null rather than empty, so code that enumerates EnumListItems,
        /// EnumListItemsSafety, DescriptionFiles, ConditionValues or Children must handle null.
        /// </summary>
        private List<EnumerationItem> enumListItems;

        private List<EnumerationItemSafety> enumListItemsSafety;

        private string defaultValue;

        private int columnInCOBie;

        private int? projectId;

        private string nameInCOBie;

        /// <summary>
        /// The required flags here and further down are independent bools; setting one never
        /// changes another, so callers combine them as needed.
        /// </summary>
        private bool isRequired;

        private bool isRequiredOnClose;

        private bool summationEnabled;

        private bool containsCorruptData;

        private TenderPropertyTypeEnum tenderType;

        private bool isSelected;

        private string description;

        private List<RemoteDescriptionFile> descriptionFiles;

        private bool requiredAtHandover;

        private int columnWidth;

        private bool showInList;

        private bool isHardcoded;

        private bool canBeDeleted;

        private bool isSystemProperty;

        private bool isImportable;

        /// <summary>
        /// Enabled and Required flags come in matching sets for drawings, documents and models;
        /// nothing ties RequiredOnX to EnabledOnX, so a property can be marked required where it is
        /// not enabled.
        /// </summary>
        private bool enabledOnDrawings;

        private bool enabledOnDocuments;

        private bool enabledOnModels;

        private bool requiredOnDrawings;

        private bool requiredOnDocuments;

        private bool requiredOnModels;

        private List<string> conditionValues;

        /// <summary>
        /// Holds nested definitions of the same type, so definitions form a tree; code walking it
        /// recursively has to treat a null list as a leaf.
        /// </summary>
        private List<ViewPropertyDefinition> children;

        private int? copiedFromMasterId;

        /// <summary>
        /// Non-nullable, so an absent unit type reads as the enum's zero value rather than null.
        /// </summary>
        private UnitTypeEnum unitType;

        private string customUnit;
        /// <summary>
        /// Every property in this class follows this shape: the getter returns its backing field
        /// and the setter stores the value as given, with no validation, change notification or
        /// locking, so concurrent writers need their own synchronization.
        /// </summary>
        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public int MasterID
        {
            get
            {
                return this.masterId;
            }
            set
            {
                this.masterId = value;
            }
        }

        public int ParentMasterID
        {
            get
            {
                return this.parentMasterId;
            }
            set
            {
                this.parentMasterId = value;
            }
        }

        public int CommitLogID
        {
            get
            {
                return this.commitLogId;
            }
            set
            {
                this.commitLogId = value;
            }
        }

        public int ProjectTemplateID
        {
            get
            {
                return this.projectTemplateId;
            }
            set
            {
                this.projectTemplateId = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public bool IsDeleted
        {
            get
            {
                return this.isDeleted;
            }
            set
            {
                this.isDeleted = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }
            set
            {
                this.isActive = value;
            }
        }

        public bool IsVariable
        {
            get
            {
                return this.isVariable;
            }
            set
            {
                this.isVariable = value;
            }
        }

        public PropertyTypeEnum ValueType
        {
            get
            {
                return this.valueType;
            }
            set
            {
                this.valueType = value;
            }
        }

        public PropertyUsageEnum Usage
        {
            get
            {
                return this.usage;
            }
            set
            {
                this.usage = value;
            }
        }

        public string ValueDefinition
        {
            get
            {
                return this.valueDefinition;
            }
            set
            {
                this.valueDefinition = value;
            }
        }

        public int Order
        {
            get
            {
                return this.order;
            }
            set
            {
                this.order = value;
            }
        }

        public int? TypeID
        {
            get
            {
                return this.typeId;
            }
            set
            {
                this.typeId = value;
            }
        }

        public int? TenderID
        {
            get
            {
                return this.tenderId;
            }
            set
            {
                this.tenderId = value;
            }
        }

        public int? NamingElementID
        {
            get
            {
                return this.namingElementId;
            }
            set
            {
                this.namingElementId = value;
            }
        }

        public int? PaymentAgreementID
        {
            get
            {
                return this.paymentAgreementId;
            }
            set
            {
                this.paymentAgreementId = value;
            }
        }

        public string LegacyID
        {
            get
            {
                return this.legacyId;
            }
            set
            {
                this.legacyId = value;
            }
        }

        public string MatchName
        {
            get
            {
                return this.matchName;
            }
            set
            {
                this.matchName = value;
            }
        }

        /// <summary>
        /// The setter keeps the caller's list reference rather than a copy, so later Add or Remove
        /// calls on either side are visible through both; the same holds for every List property
        /// here.
        /// </summary>
        public List<EnumerationItem> EnumListItems
        {
            get
            {
                return this.enumListItems;
            }
            set
            {
                this.enumListItems = value;
            }
        }

        /// <summary>
        /// DataMember(IsRequired = false) declares this member optional in the data contract, so
        /// input lacking it leaves the field at its default, null here.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<EnumerationItemSafety> EnumListItemsSafety
        {
            get
            {
                return this.enumListItemsSafety;
            }
            set
            {
                this.enumListItemsSafety = value;
            }
        }

        public string DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
            set
            {
                this.defaultValue = value;
            }
        }

        public int ColumnInCOBie
        {
            get
            {
                return this.columnInCOBie;
            }
            set
            {
                this.columnInCOBie = value;
            }
        }

        /// <summary>
        /// Optional in the same way as EnumListItemsSafety; being nullable, a missing value stays
        /// null rather than 0.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? ProjectID
        {
            get
            {
                return this.projectId;
            }
            set
            {
                this.projectId = value;
            }
        }

        public string NameInCOBie
        {
            get
            {
                return this.nameInCOBie;
            }
            set
            {
                this.nameInCOBie = value;
            }
        }

        public bool IsRequired
        {
            get
            {
                return this.isRequired;
            }
            set
            {
                this.isRequired = value;
            }
        }

        public bool IsRequiredOnClose
        {
            get
            {
                return this.isRequiredOnClose;
            }
            set
            {
                this.isRequiredOnClose = value;
            }
        }

        public bool SummationEnabled
        {
            get
            {
                return this.summationEnabled;
            }
            set
            {
                this.summationEnabled = value;
            }
        }

        /// <summary>
        /// Flag only; nothing in this class inspects other fields to set it.
        /// </summary>
        public bool ContainsCorruptData
        {
            get
            {
                return this.containsCorruptData;
            }
            set
            {
                this.containsCorruptData = value;
            }
        }

        /// <summary>
        /// Enum-typed like ValueType and Usage, so an unset value reads as the enum's zero value.
        /// </summary>
        public TenderPropertyTypeEnum TenderType
        {
            get
            {
                return this.tenderType;
            }
            set
            {
                this.tenderType = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        /// <summary>
        /// Same list rules as EnumListItems: null until set and stored by reference.
        /// </summary>
        public List<RemoteDescriptionFile> DescriptionFiles
        {
            get
            {
                return this.descriptionFiles;
            }
            set
            {
                this.descriptionFiles = value;
            }
        }

        /// <summary>
        /// Backed by field requiredAtHandover; anything that binds by property name sees
        /// isRequiredAtHandover, with its lowercase first letter, so renaming the property changes
        /// that name while renaming the field does not.
        /// </summary>
        public bool isRequiredAtHandover
        {
            get
            {
                return this.requiredAtHandover;
            }
            set
            {
                this.requiredAtHandover = value;
            }
        }

        /// <summary>
        /// Stored as given; no range is enforced, so 0 or negative widths are kept.
        /// </summary>
        public int ColumnWidth
        {
            get
            {
                return this.columnWidth;
            }
            set
            {
                this.columnWidth = value;
            }
        }

        public bool ShowInList
        {
            get
            {
                return this.showInList;
            }
            set
            {
                this.showInList = value;
            }
        }

        public bool IsHardcoded
        {
            get
            {
                return this.isHardcoded;
            }
            set
            {
                this.isHardcoded = value;
            }
        }

        /// <summary>
        /// CanBeDeleted and IsDeleted are separate flags; this class does not stop IsDeleted from
        /// being set while CanBeDeleted is false.
        /// </summary>
        public bool CanBeDeleted
        {       
            get
            {
                return this.canBeDeleted;
            }
            set
            {
                this.canBeDeleted = value;
            }
        }

        public bool IsSystemProperty
        {
            get
            {
                return this.isSystemProperty;
            }
            set
            {
                this.isSystemProperty = value;
            }
        }

        public bool IsImportable
        {
            get
            {
                return this.isImportable;
            }
            set
            {
                this.isImportable = value;
            }
        }

        public bool EnabledOnDrawings
        {
            get
            {
                return this.enabledOnDrawings;
            }
            set
            {
                this.enabledOnDrawings = value;
            }
        }

        public bool EnabledOnDocuments
        {
            get
            {
                return this.enabledOnDocuments;
            }
            set
            {
                this.enabledOnDocuments = value;
            }
        }

        public bool EnabledOnModels
        {
            get
            {
                return this.enabledOnModels;
            }
            set
            {
                this.enabledOnModels = value;
            }
        }

        public bool RequiredOnDrawings
        {
            get
            {
                return this.requiredOnDrawings;
            }
            set
            {
                this.requiredOnDrawings = value;
            }
        }

        public bool RequiredOnDocuments
        {
            get
            {
                return this.requiredOnDocuments;
            }
            set
            {
                this.requiredOnDocuments = value;
            }
        }

        public bool RequiredOnModels
        {
            get
            {
                return this.requiredOnModels;
            }
            set
            {
                this.requiredOnModels = value;
            }
        }

        /// <summary>
        /// Strings keep the caller's order and may repeat, since List imposes neither uniqueness
        /// nor sorting.
        /// </summary>
        public List<string> ConditionValues
        {
            get
            {
                return this.conditionValues;
            }
            set
            {
                this.conditionValues = value;
            }
        }

        /// <summary>
        /// Setting Children does not update the children's ParentMasterID; the tree held here and
        /// the ID links are kept in step by callers, not by this class.
        /// </summary>
        public List<ViewPropertyDefinition> Children
        {
            get
            {
                return this.children;
            }
            set
            {
                this.children = value;
            }
        }

        /// <summary>
        /// Optional like the other DataMember properties; null when not set.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? CopiedFromMasterID
        {
            get
            {
                return this.copiedFromMasterId;
            }
            set
            {
                this.copiedFromMasterId = value;
            }
        }

        /// <summary>
        /// Marked optional, but as a non-nullable enum an absent value cannot be told apart from an
        /// explicit zero value.
        /// </summary>
        [DataMember(IsRequired = false)]
        public UnitTypeEnum UnitType
        {
            get
            {
                return this.unitType;
            }
            set
            {
                this.unitType = value;
            }
        }

        /// <summary>
        /// Optional string, null until set; this class does not relate it to UnitType.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string CustomUnit
        {
            get
            {
                return this.customUnit;
            }
            set
            {
                this.customUnit = value;
            }
        }
    }
}
