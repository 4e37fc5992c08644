/*
 * Holds one property definition as a flat set of private fields, each read and written through a
 * public property that returns or stores its field with no checks, conversion or side effects. A
 * definition can contain others of the same type in Children, so a set of definitions can be held
 * as a tree in one object graph. Nothing in the class runs on its own: code that builds, sends or
 * reads an instance sets and reads the properties in any order it likes. Five properties carry
 * DataMember attributes with IsRequired = false, and the type is hidden from COM.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps this public type out of what COM clients can see when the assembly
    /// is exposed to COM; .NET callers are not affected.
    /// </summary>
    [ComVisible(false)]
    public class ViewPropertyDefinition
    {
        /// <summary>
        /// No constructor or initializer assigns these int identifiers, so each starts at 0 until
        /// set, and a 0 cannot be told apart from an ID that was never filled in.
        /// </summary>
        int _ID;
        int _MasterID;
        int _ParentMasterID;
        int _CommitLogID;
        int _ProjectTemplateID;

        /// <summary>
        /// String fields such as this one start as null, not as an empty string, so code that reads
        /// them must allow for null.
        /// </summary>
        string _Name;
        bool _IsDeleted;
        bool _IsActive;
        bool _IsVariable;

        /// <summary>
        /// Enum fields start as the value 0 of their enum, whichever member (if any) that is, until
        /// a caller assigns them.
        /// </summary>
        PropertyTypeEnum _ValueType;
        PropertyUsageEnum _Usage;

        string _ValueDefinition;
        int _Order;
        /// <summary>
        /// Unlike the int IDs above, these nullable IDs start as null, so an unset link reads as
        /// null rather than 0.
        /// </summary>
        int? _TypeID;
        int? _TenderID;
        int? _NamingElementID;
        int? _PaymentAgreementID;
        string _LegacyID;
        string _MatchName;

        /// <summary>
        /// Both lists, like every List field in the class, stay null until a caller assigns one.
        /// The getters hand back the stored reference itself, so code that adds to or removes from
        /// a returned list changes this instance.
        /// </summary>
        List<EnumerationItem> _EnumListItems;
        List<EnumerationItemSafety> _EnumListItemsSafety;

        string _DefaultValue;

        int _ColumnInCOBie;

        int? _ProjectID;

        string _NameInCOBie;
        bool _IsRequired;
        bool _IsRequiredOnClose;
        bool _SummationEnabled;
        bool _ContainsCorruptData;

        TenderPropertyTypeEnum _TenderType;
        bool _IsSelected;
        string _Description;
        List<RemoteDescriptionFile> _DescriptionFiles;

        bool _isRequiredAtHandover;
        int _ColumnWidth;
        bool _ShowInList;
        bool _IsHardcoded;
        bool _CanBeDeleted;

        bool _IsSystemProperty;
        bool _IsImportable;

        /// <summary>
        /// The three Enabled flags and the three Required flags below are separate booleans.
        /// Setting one changes no other, so any link between being enabled and being required on
        /// drawings, documents or models is kept by the code that sets them.
        /// </summary>
        bool _EnabledOnDrawings;
        bool _EnabledOnDocuments;
        bool _EnabledOnModels;

        bool _RequiredOnDrawings;
        bool _RequiredOnDocuments;
        bool _RequiredOnModels;

        List<string> _ConditionValues;

        /// <summary>
        /// Children holds nested definitions of this same type, which lets one instance carry a
        /// whole tree. Nothing here fills ParentMasterID on the children or tracks which instances
        /// are already in the tree, so code that walks Children recursively depends on how the tree
        /// was built; a definition reached twice is visited twice.
        /// </summary>
        List<ViewPropertyDefinition> _Children;

        int? _CopiedFromMasterID;
        UnitTypeEnum _UnitType;
        string _CustomUnit;

        /// <summary>
        /// Each property from here on is a direct pass-through: the getter returns its field and
        /// the setter stores the given value unchanged, including null for reference types.
        /// </summary>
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
            set { _ValueType = value;}
        }

        public PropertyUsageEnum Usage
        {
            get { return _Usage; }
            set { _Usage = value; }
        }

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

        public int? TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        public int? TenderID
        {
            get { return _TenderID; }
            set { _TenderID = value; }
        }

        public int? NamingElementID
        {
            get { return _NamingElementID; }
            set { _NamingElementID = value; }
        }

        public int? PaymentAgreementID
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

        public List<EnumerationItem> EnumListItems
        {
            get { return _EnumListItems; }
            set { _EnumListItems = value; }
        }

        /// <summary>
        /// IsRequired = false marks this member as optional. Where the serializer honors the
        /// attribute, a message that lacks it still reads in, and the member keeps its default,
        /// which is null for this list.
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
        /// Optional in the same way; when absent, the nullable project ID stays null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? ProjectID
        {
            get { return _ProjectID; }
            set { _ProjectID = value; }
        }

        public string NameInCOBie
        {
            get { return _NameInCOBie; }
            set { _NameInCOBie = value; }
        }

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

        public bool ContainsCorruptData
        {
            get { return _ContainsCorruptData; }
            set { _ContainsCorruptData = value; }
        }

        public TenderPropertyTypeEnum TenderType
        {
            get { return _TenderType; }
            set { _TenderType = value; }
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
            get { return _DescriptionFiles; }
            set { _DescriptionFiles = value; }
        }

        public bool isRequiredAtHandover
        {
            get { return _isRequiredAtHandover; }
            set { _isRequiredAtHandover = value; }
        }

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
        /// ConditionValues, like the other list properties, exposes the live list reference rather
        /// than a copy.
        /// </summary>
        public List<string> ConditionValues
        {
            get { return _ConditionValues; }
            set { _ConditionValues = value; }
        }

        public List<ViewPropertyDefinition> Children
        {
            get { return _Children; }
            set { _Children = value; }
        }

        /// <summary>
        /// Also marked optional; an absent value leaves CopiedFromMasterID null, which stays
        /// distinct from a MasterID of 0.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? CopiedFromMasterID
        {
            get{ return _CopiedFromMasterID;  }
            set { _CopiedFromMasterID = value; }
        }

        /// <summary>
        /// When UnitType is missing from a message, it keeps the enum's zero value rather than
        /// failing the read.
        /// </summary>
        [DataMember(IsRequired = false)]
        public UnitTypeEnum UnitType
        {
            get { return _UnitType; }
            set { _UnitType = value; }
        }

        /// <summary>
        /// CustomUnit is likewise optional and stays null when not sent, so readers should not
        /// assume a string is present.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string CustomUnit
        {
            get { return _CustomUnit; }
            set { _CustomUnit = value; }
        }
    }
}
