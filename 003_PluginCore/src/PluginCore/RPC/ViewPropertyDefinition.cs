/*
 * Holds one property definition as a mutable record passed through the RPC layer. It carries
 * identifiers, the name, the value type and usage, enumeration items, the COBie mapping, required
 * and enabled flags per deliverable kind, and display settings for the viewer. Every property is a
 * backing field with a get/set pair that stores and returns the value unchanged. There is no
 * validation, no derived value and no required call order. List members hold references, and
 * Children nests definitions of this same type into a tree. Four members carry
 * DataMember(IsRequired = false), so serialized input may omit them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps this class out of the COM type exposure even when the assembly is
    /// COM-visible; .NET callers are unaffected.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewPropertyDefinition
    {
        /// <summary>
        /// ID, MasterID and ParentMasterID are independent integers; nothing here links them or
        /// checks them for zero or uniqueness.
        /// </summary>
        private int _ID;
        private int _MasterID;
        private int _ParentMasterID;
        private int _CommitLogID;
        private int _ProjectTemplateID;
        private string _Name;
        private bool _IsDeleted;
        private bool _IsActive;
        private bool _IsVariable;
        private PropertyTypeEnum _ValueType;
        private PropertyUsageEnum _Usage;
        private string _ValueDefinition;
        private int _Order;
        /// <summary>
        /// The nullable IDs start as null, so an unset link reads as null rather than 0. The
        /// explicit null initializers only restate the default.
        /// </summary>
        private Nullable<int> _TypeID = null;
        private Nullable<int> _TenderID = null;
        private Nullable<int> _NamingElementID = null;
        private Nullable<int> _PaymentAgreementID = null;
        private string _LegacyID;
        private string _MatchName;

        /// <summary>
        /// Every list field starts null and no getter creates one, so readers must check for null
        /// before enumerating.
        /// </summary>
        private List<EnumerationItem> _EnumListItems;
        private List<EnumerationItemSafety> _EnumListItemsSafety;

        private string _DefaultValue;

        /// <summary>
        /// Initialized to 0 explicitly, which is also the int default; nothing here checks that the
        /// column number is positive.
        /// </summary>
        private int _ColumnInCOBie = 0;
        private Nullable<int> _ProjectID;
        private string _NameInCOBie;

        private bool _IsRequired;
        private bool _IsRequiredOnClose;
        private bool _SummationEnabled;
        private bool _ContainsCorruptData;
        /// <summary>
        /// Enum fields without an initializer, such as this one, ValueType and Usage, start at
        /// their enum's zero value.
        /// </summary>
        private TenderPropertyTypeEnum _TenderType;

        private bool _IsSelected;
        private string _Description;
        private List<RemoteDescriptionFile> _DescriptionFiles;
        private bool _isRequiredAtHandover;

        // These properties are meant for the viewer web application
        private int _ColumnWidth;
        private bool _ShowInList;
        private bool _IsHardcoded;
        private bool _CanBeDeleted;
        private bool _IsSystemProperty;
        private bool _IsImportable;

        // Deliverables enabled on drawings
        private bool _EnabledOnDrawings;

        // Deliverables enabled on documents
        private bool _EnabledOnDocuments;

        // Deliverables enabled on models
        private bool _EnabledOnModels;

        // Deliverables required on drawings
        private bool _RequiredOnDrawings;

        // Deliverables required on documents
        private bool _RequiredOnDocuments;

        // Deliverables required on models
        private bool _RequiredOnModels;

        // Values that can be used to compare with the value of this property definition
        private List<string> _ConditionValues;

        /// <summary>
        /// Holds nested definitions of this same type, forming a tree. Nothing checks for cycles or
        /// repeated entries, so a recursive walk ends only if the data does.
        /// </summary>
        private List<ViewPropertyDefinition> _children;

        private Nullable<int> _CopiedFromMasterID = null;

        /// <summary>
        /// Starts as UnitTypeEnum.None explicitly, so a definition whose unit was never set reports
        /// None.
        /// </summary>
        private UnitTypeEnum _UnitType = UnitTypeEnum.None;

        private string _CustomUnit;

        #region General Device Data

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public int MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
        }

        public int ParentMasterID
        {
            get { return _ParentMasterID; }
            set { _ParentMasterID = value; }
        }

        public int CommitLogID
        {
            get { return _CommitLogID; }
            set { _CommitLogID = value; }
        }

        public int ProjectTemplateID
        {
            get { return _ProjectTemplateID; }
            set { _ProjectTemplateID = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public bool IsDeleted
        {
            get { return _IsDeleted; }
            set { _IsDeleted = value; }
        }

        public bool IsActive
        {
            get { return _IsActive; }
            set { _IsActive = value; }
        }

        public bool IsVariable
        {
            get { return _IsVariable; }
            set { _IsVariable = value; }
        }

        public PropertyTypeEnum ValueType
        {
            get { return _ValueType; }
            set { _ValueType = value; }
        }

        public PropertyUsageEnum Usage
        {
            get { return _Usage; }
            set { _Usage = value; }
        }
            
       
        /// <summary>
        /// ValueDefinition and DefaultValue are free strings; nothing here checks them against
        /// ValueType or against the enumeration items.
        /// </summary>
        public string ValueDefinition
        {
            get { return _ValueDefinition; }
            set { _ValueDefinition = value; }
        }

        public int Order
        {
            get { return _Order; }
            set { _Order = value; }
        }

        public Nullable<int> TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        public Nullable<int> TenderID
        {
            get { return _TenderID; }
            set { _TenderID = value; }
        }

        public Nullable<int> NamingElementID
        {
            get { return _NamingElementID; }
            set { _NamingElementID = value; }
        }

        public Nullable<int> PaymentAgreementID
        {
            get { return _PaymentAgreementID; }
            set { _PaymentAgreementID = value; }
        }

        public string LegacyID
        {
            get { return _LegacyID; }   
            set { _LegacyID = value; }
        }

        public string MatchName
        {
            get { return _MatchName; }
            set { _MatchName = value; }
        }

        /// <summary>
        /// The setter stores the caller's list reference, so later changes to that list show
        /// through this property and the other way round.
        /// </summary>
        public List<EnumerationItem> EnumListItems
        {
            get { return _EnumListItems; }
            set { _EnumListItems = value; }
        }

        /// <summary>
        /// IsRequired = false lets data contract deserialization accept input that omits this
        /// member, which then stays null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<EnumerationItemSafety> EnumListItemsSafety
        {
            get { return _EnumListItemsSafety; }
            set { _EnumListItemsSafety = value; }
        }

        public string DefaultValue
        {
            get { return _DefaultValue; }
            set { _DefaultValue = value; }
        }

        public int ColumnInCOBie
        {
            get { return _ColumnInCOBie; }
            set { _ColumnInCOBie = value; }
        }

        /// <summary>
        /// Optional in serialized input like EnumListItemsSafety; when it is absent, ProjectID
        /// keeps its null start value.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Nullable<int> ProjectID
        {
            get { return _ProjectID; }
            set { _ProjectID = value; }
        }

        public string NameInCOBie
        {
            get { return _NameInCOBie; }
            set { _NameInCOBie = value; }
        }

        /// <summary>
        /// IsRequired, IsRequiredOnClose and isRequiredAtHandover are independent flags; setting
        /// one never changes the others.
        /// </summary>
        public bool IsRequired
        {
            get { return _IsRequired; }
            set { _IsRequired = value; }
        }

        public bool IsRequiredOnClose
        {
            get { return _IsRequiredOnClose; }
            set { _IsRequiredOnClose = value; }
        }

        public bool SummationEnabled
        {
            get { return _SummationEnabled; }
            set { _SummationEnabled = value; }
        }

        /// <summary>
        /// A stored flag only; nothing in this class inspects the data to set it.
        /// </summary>
        public bool ContainsCorruptData
        {
            get { return _ContainsCorruptData; }
            set { _ContainsCorruptData = value; }
        }

        public TenderPropertyTypeEnum TenderType
        {
            get { return this._TenderType; }
            set { this._TenderType = value; }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public List<RemoteDescriptionFile> DescriptionFiles
        {
            get { return this._DescriptionFiles; }
            set { this._DescriptionFiles = value; }
        }

        public bool isRequiredAtHandover
        {
            get { return this._isRequiredAtHandover; }
            set { this._isRequiredAtHandover = value; }
        }

        #endregion General Device Data

        #region Properties For Viewer Web Application
        public int ColumnWidth
        {
            get { return _ColumnWidth; }
            set { _ColumnWidth = value; }
        }

        public bool ShowInList
        {
            get { return _ShowInList; }
            set { _ShowInList = value; }
        }

        public bool IsHardcoded
        {
            get { return _IsHardcoded; }
            set { _IsHardcoded = value; }
        }

        public bool CanBeDeleted
        {
            get { return _CanBeDeleted; }
            set { _CanBeDeleted = value; }
        }

        public bool IsSystemProperty
        {
            get { return _IsSystemProperty; }
            set { _IsSystemProperty = value; }
        }

        public bool IsImportable
        {
            get { return _IsImportable; }
            set { _IsImportable = value; }
        }

        /// <summary>
        /// The Enabled and Required flags for drawings, documents and models are six independent
        /// booleans; nothing here ties a Required flag to its Enabled flag.
        /// </summary>
        public bool EnabledOnDrawings
        {
            get { return _EnabledOnDrawings; }
            set { _EnabledOnDrawings = value; }
        }

        public bool EnabledOnDocuments
        {
            get { return _EnabledOnDocuments; }
            set { _EnabledOnDocuments = value; }
        }

        public bool EnabledOnModels
        {
            get { return _EnabledOnModels; }
            set { _EnabledOnModels = value; }
        }

        public bool RequiredOnDrawings
        {
            get { return _RequiredOnDrawings; }
            set { _RequiredOnDrawings = value; }
        }

        public bool RequiredOnDocuments
        {
            get { return _RequiredOnDocuments; }
            set { _RequiredOnDocuments = value; }
        }

        public bool RequiredOnModels
        {
            get { return _RequiredOnModels; }
            set { _RequiredOnModels = value; }
        }

        /// <summary>
        /// The strings are held as given, with no parsing against ValueType.
        /// </summary>
        public List<string> ConditionValues
        {
            get { return _ConditionValues; }
            set { _ConditionValues = value; }
        }

        /// <summary>
        /// The getter returns the stored list itself, so adding to it changes this node's subtree
        /// directly.
        /// </summary>
        public List<ViewPropertyDefinition> Children
        {
            get { return this._children; }
            set { this._children = value; }
        }

        /// <summary>
        /// Optional in serialized input; stays null when absent or never set.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Nullable<int> CopiedFromMasterID
        {
            get
            {
                return this._CopiedFromMasterID;
            }
            set
            {
                this._CopiedFromMasterID = value;
            }
        }

        /// <summary>
        /// Defines the unit that should be used for this property's values.
        /// </summary>
        [DataMember(IsRequired = false)]
        public UnitTypeEnum UnitType
        {
            // Returns the stored unit with no fallback to CustomUnit.
            get
            {
                return this._UnitType;
            }
            // Setting a unit does not touch CustomUnit, so a custom unit string stays after a
            // switch to another UnitType.
            set
            {
                this._UnitType = value;
            }
        }

        /// <summary>
        /// Defines the unit that should be used for this property's values. Only applies if <see cref="UnitType"/> is set to <see cref="UnitTypeEnum.Custom"/>.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string CustomUnit
        {
            get
            {
                return this._CustomUnit;
            }
            // Stored even when UnitType is not Custom; nothing here clears or validates it.
            set
            {
                this._CustomUnit = value;
            }
        }
        #endregion Properties For Viewer Web Application
    }
}
