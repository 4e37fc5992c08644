/*
 * Holds one property definition as a plain data object: each public property reads and writes one
 * private backing field, with no checks, conversion or side effects. Nothing is computed here, so
 * every value is whatever the code that fills the object assigned. Children lets definitions nest
 * into a tree of this same type. There is no constructor, so each field starts at its language
 * default until it is set. A few members carry DataMember with IsRequired = false, and the type is
 * kept out of COM interop.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// Keeps this type out of COM interop even when the assembly as a whole is made COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class ViewPropertyDefinition
    {
        /// <summary>
        /// Fresh instances hold language defaults: ints 0, bools false, strings and lists null,
        /// nullable ints null, and enums at their zero value.
        /// </summary>
        private int pDList_IDField;

        /// <summary>
        /// ID, MasterID, ParentMasterID, CommitLogID and ProjectTemplateID are plain ints, so 0 is
        /// all an unassigned one can show. Unlike the Nullable fields further down, they cannot
        /// express absence.
        /// </summary>
        private int pDList_MasterIDField;

        private int pDList_ParentMasterIDField;

        private int pDList_CommitLogIDField;

        private int pDList_ProjectTemplateIDField;

        private string pDList_NameField;

        private bool pDList_IsDeletedField;

        private bool pDList_isActiveField;

        private bool pDList_IsVariableField;

        /// <summary>
        /// This field is exposed as ValueType, not under a Type name. TypeID further down is a
        /// separate nullable field and is never derived from it.
        /// </summary>
        private PropertyTypeEnum pDList_TypeField;

        private PropertyUsageEnum pDList_UsageField;

        private string pDList_ValueDefinitionField;

        private int pDList_OrderField;

        /// <summary>
        /// Nullable fields start as null, which lets a reader tell an unassigned reference from an
        /// explicit 0. Check HasValue first, because reading Value on null throws
        /// InvalidOperationException.
        /// </summary>
        private Nullable<int> pDList_TypeIDField;

        private Nullable<int> pDList_TenderIDField;

        private Nullable<int> pDList_NamingElementIDField;

        private Nullable<int> pDList_PaymentAgreementIDField;

        private string pDList_LegacyIDField;

        private string pDList_MatchNameField;

        /// <summary>
        /// No list field is ever created here, so EnumListItems, EnumListItemsSafety,
        /// DescriptionFiles, ConditionValues and Children are null on a new instance. Assign a list
        /// before adding to one, and guard before iterating.
        /// </summary>
        private System.Collections.Generic.List<EnumerationItem> pDList_EnumListItemsField;

        private System.Collections.Generic.List<EnumerationItemSafety> pDList_EnumListItemsSafetyField;

        private string pDList_DefaultValueField;

        private int pDList_ColumnInCOBieField;

        private Nullable<int> pDList_ProjectIDField;

        private string pDList_NameInCOBieField;

        private bool pDList_IsRequiredField;

        private bool pDList_IsRequiredOnCloseField;

        private bool pDList_SummationEnabledField;

        private bool pDList_ContainsCorruptDataField;

        private TenderPropertyTypeEnum pDList_TenderTypeField;

        private bool pDList_IsSelectedField;

        private string pDList_DescriptionField;

        private System.Collections.Generic.List<RemoteDescriptionFile> pDList_DescriptionFilesField;

        private bool pDList_isRequiredAtHandoverField;

        private int pDList_ColumnWidthField;

        private bool pDList_ShowInListField;

        private bool pDList_IsHardcodedField;

        private bool pDList_CanBeDeletedField;

        private bool pDList_IsSystemPropertyField;

        private bool pDList_IsImportableField;

        private bool pDList_EnabledOnDrawingsField;

        private bool pDList_EnabledOnDocumentsField;

        private bool pDList_EnabledOnModelsField;

        private bool pDList_RequiredOnDrawingsField;

        private bool pDList_RequiredOnDocumentsField;

        private bool pDList_RequiredOnModelsField;

        private System.Collections.Generic.List<string> pDList_ConditionValuesField;

        /// <summary>
        /// Holds instances of this same class, which is what makes the definitions a tree.
        /// </summary>
        private System.Collections.Generic.List<ViewPropertyDefinition> pDList_ChildrenField;

        private Nullable<int> pDList_CopiedFromMasterIDField;

        private UnitTypeEnum pDList_UnitTypeField;

        private string pDList_CustomUnitField;

        /// <summary>
        /// Like every property in this class, get returns the field and set stores the value
        /// exactly as given, with no range check. For example, setting ID to -1 keeps -1.
        /// </summary>
        public int ID
        {
            get
            {
                return this.pDList_IDField;
            }
            set
            {
                this.pDList_IDField = value;
            }
        }

        public int MasterID
        {
            get
            {
                return this.pDList_MasterIDField;
            }
            set
            {
                this.pDList_MasterIDField = value;
            }
        }

        public int ParentMasterID
        {
            get
            {
                return this.pDList_ParentMasterIDField;
            }
            set
            {
                this.pDList_ParentMasterIDField = value;
            }
        }

        public int CommitLogID
        {
            get
            {
                return this.pDList_CommitLogIDField;
            }
            set
            {
                this.pDList_CommitLogIDField = value;
            }
        }

        public int ProjectTemplateID
        {
            get
            {
                return this.pDList_ProjectTemplateIDField;
            }
            set
            {
                this.pDList_ProjectTemplateIDField = value;
            }
        }

        public string Name
        {
            get
            {
                return this.pDList_NameField;
            }
            set
            {
                this.pDList_NameField = value;
            }
        }

        public bool IsDeleted
        {
            get
            {
                return this.pDList_IsDeletedField;
            }
            set
            {
                this.pDList_IsDeletedField = value;
            }
        }

        /// <summary>
        /// Backed by pDList_isActiveField, whose lowercase i differs from the property name. Either
        /// name can be searched when tracing this flag.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.pDList_isActiveField;
            }
            set
            {
                this.pDList_isActiveField = value;
            }
        }

        public bool IsVariable
        {
            get
            {
                return this.pDList_IsVariableField;
            }
            set
            {
                this.pDList_IsVariableField = value;
            }
        }

        /// <summary>
        /// Reads and writes pDList_TypeField. It is unrelated to the nullable TypeID property, and
        /// changing one never updates the other.
        /// </summary>
        public PropertyTypeEnum ValueType
        {
            get
            {
                return this.pDList_TypeField;
            }
            set
            {
                this.pDList_TypeField = value;
            }
        }

        public PropertyUsageEnum Usage
        {
            get
            {
                return this.pDList_UsageField;
            }
            set
            {
                this.pDList_UsageField = value;
            }
        }

        /// <summary>
        /// Kept as raw text. Nothing here parses it or checks it against ValueType.
        /// </summary>
        public string ValueDefinition
        {
            get
            {
                return this.pDList_ValueDefinitionField;
            }
            set
            {
                this.pDList_ValueDefinitionField = value;
            }
        }

        /// <summary>
        /// Stored as assigned; nothing in this class sorts Children or any other list by it.
        /// Duplicate and negative orders are both accepted.
        /// </summary>
        public int Order
        {
            get
            {
                return this.pDList_OrderField;
            }
            set
            {
                this.pDList_OrderField = value;
            }
        }

        public Nullable<int> TypeID
        {
            get
            {
                return this.pDList_TypeIDField;
            }
            set
            {
                this.pDList_TypeIDField = value;
            }
        }

        public Nullable<int> TenderID
        {
            get
            {
                return this.pDList_TenderIDField;
            }
            set
            {
                this.pDList_TenderIDField = value;
            }
        }

        public Nullable<int> NamingElementID
        {
            get
            {
                return this.pDList_NamingElementIDField;
            }
            set
            {
                this.pDList_NamingElementIDField = value;
            }
        }

        public Nullable<int> PaymentAgreementID
        {
            get
            {
                return this.pDList_PaymentAgreementIDField;
            }
            set
            {
                this.pDList_PaymentAgreementIDField = value;
            }
        }

        public string LegacyID
        {
            get
            {
                return this.pDList_LegacyIDField;
            }
            set
            {
                this.pDList_LegacyIDField = value;
            }
        }

        public string MatchName
        {
            get
            {
                return this.pDList_MatchNameField;
            }
            set
            {
                this.pDList_MatchNameField = value;
            }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so Add or Remove on the result changes this
        /// object. The setter likewise keeps the caller's list, which stays shared with the caller
        /// afterwards.
        /// </summary>
        public System.Collections.Generic.List<EnumerationItem> EnumListItems
        {
            get
            {
                return this.pDList_EnumListItemsField;
            }
            set
            {
                this.pDList_EnumListItemsField = value;
            }
        }

        /// <summary>
        /// IsRequired = false means that, under data-contract serialization, an incoming payload
        /// may omit this member. The field then keeps its default of null instead of causing a
        /// failure.
        /// </summary>
        [DataMember(IsRequired = false)]
        public System.Collections.Generic.List<EnumerationItemSafety> EnumListItemsSafety
        {
            get
            {
                return this.pDList_EnumListItemsSafetyField;
            }
            set
            {
                this.pDList_EnumListItemsSafetyField = value;
            }
        }

        /// <summary>
        /// Kept as a string whatever ValueType says. No parsing or check against ValueType or
        /// EnumListItems happens here.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return this.pDList_DefaultValueField;
            }
            set
            {
                this.pDList_DefaultValueField = value;
            }
        }

        /// <summary>
        /// Defaults to 0 and accepts any int. It is not kept in step with NameInCOBie or Order.
        /// </summary>
        public int ColumnInCOBie
        {
            get
            {
                return this.pDList_ColumnInCOBieField;
            }
            set
            {
                this.pDList_ColumnInCOBieField = value;
            }
        }


        /// <summary>
        /// Optional on input like the other DataMember properties. When omitted it stays null,
        /// which is distinct from a project ID of 0.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Nullable<int> ProjectID
        {
            get
            {
                return this.pDList_ProjectIDField;
            }
            set
            {
                this.pDList_ProjectIDField = value;
            }
        }

        public string NameInCOBie
        {
            get
            {
                return this.pDList_NameInCOBieField;
            }
            set
            {
                this.pDList_NameInCOBieField = value;
            }
        }

        /// <summary>
        /// IsRequired, IsRequiredOnClose and isRequiredAtHandover are three independent flags.
        /// Setting one leaves the others unchanged.
        /// </summary>
        public bool IsRequired
        {
            get
            {
                return this.pDList_IsRequiredField;
            }
            set
            {
                this.pDList_IsRequiredField = value;
            }
        }

        public bool IsRequiredOnClose
        {
            get
            {
                return this.pDList_IsRequiredOnCloseField;
            }
            set
            {
                this.pDList_IsRequiredOnCloseField = value;
            }
        }

        public bool SummationEnabled
        {
            get
            {
                return this.pDList_SummationEnabledField;
            }
            set
            {
                this.pDList_SummationEnabledField = value;
            }
        }

        /// <summary>
        /// Only a stored flag. Nothing in this class inspects other fields to set it, so it
        /// reflects what the producer of the object assigned.
        /// </summary>
        public bool ContainsCorruptData
        {
            get
            {
                return this.pDList_ContainsCorruptDataField;
            }
            set
            {
                this.pDList_ContainsCorruptDataField = value;
            }
        }

        public TenderPropertyTypeEnum TenderType
        {
            get
            {
                return this.pDList_TenderTypeField;
            }
            set
            {
                this.pDList_TenderTypeField = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.pDList_IsSelectedField;
            }
            set
            {
                this.pDList_IsSelectedField = value;
            }
        }

        public string Description
        {
            get
            {
                return this.pDList_DescriptionField;
            }
            set
            {
                this.pDList_DescriptionField = value;
            }
        }

        /// <summary>
        /// Null until assigned, and shared by reference in the same way as EnumListItems.
        /// </summary>
        public System.Collections.Generic.List<RemoteDescriptionFile> DescriptionFiles
        {
            get
            {
                return this.pDList_DescriptionFilesField;
            }
            set
            {
                this.pDList_DescriptionFilesField = value;
            }
        }

        /// <summary>
        /// Unlike its siblings, this property name starts in lowercase. Name-based serialization or
        /// binding sees it exactly as spelled, so renaming it changes its external name.
        /// </summary>
        public bool isRequiredAtHandover
        {
            get
            {
                return this.pDList_isRequiredAtHandoverField;
            }
            set
            {
                this.pDList_isRequiredAtHandoverField = value;
            }
        }

        /// <summary>
        /// Has no minimum. 0, the value on a new instance, and negative widths are both stored and
        /// returned unchanged.
        /// </summary>
        public int ColumnWidth
        {
            get
            {
                return this.pDList_ColumnWidthField;
            }
            set
            {
                this.pDList_ColumnWidthField = value;
            }
        }

        public bool ShowInList
        {
            get
            {
                return this.pDList_ShowInListField;
            }
            set
            {
                this.pDList_ShowInListField = value;
            }
        }

        public bool IsHardcoded
        {
            get
            {
                return this.pDList_IsHardcodedField;
            }
            set
            {
                this.pDList_IsHardcodedField = value;
            }
        }

        /// <summary>
        /// Independent of IsDeleted. An instance can hold IsDeleted true while CanBeDeleted is
        /// false, because neither setter looks at the other.
        /// </summary>
        public bool CanBeDeleted
        {
            get
            {
                return this.pDList_CanBeDeletedField;
            }
            set
            {
                this.pDList_CanBeDeletedField = value;
            }
        }

        public bool IsSystemProperty
        {
            get
            {
                return this.pDList_IsSystemPropertyField;
            }
            set
            {
                this.pDList_IsSystemPropertyField = value;
            }
        }

        public bool IsImportable
        {
            get
            {
                return this.pDList_IsImportableField;
            }
            set
            {
                this.pDList_IsImportableField = value;
            }
        }

        /// <summary>
        /// The EnabledOn and RequiredOn properties are six independent booleans. No code here ties
        /// a RequiredOn value to its EnabledOn partner, so RequiredOnDrawings can be true while
        /// EnabledOnDrawings is false.
        /// </summary>
        public bool EnabledOnDrawings
        {
            get
            {
                return this.pDList_EnabledOnDrawingsField;
            }
            set
            {
                this.pDList_EnabledOnDrawingsField = value;
            }
        }

        public bool EnabledOnDocuments
        {
            get
            {
                return this.pDList_EnabledOnDocumentsField;
            }
            set
            {
                this.pDList_EnabledOnDocumentsField = value;
            }
        }

        public bool EnabledOnModels
        {
            get
            {
                return this.pDList_EnabledOnModelsField;
            }
            set
            {
                this.pDList_EnabledOnModelsField = value;
            }
        }

        public bool RequiredOnDrawings
        {
            get
            {
                return this.pDList_RequiredOnDrawingsField;
            }
            set
            {
                this.pDList_RequiredOnDrawingsField = value;
            }
        }

        public bool RequiredOnDocuments
        {
            get
            {
                return this.pDList_RequiredOnDocumentsField;
            }
            set
            {
                this.pDList_RequiredOnDocumentsField = value;
            }
        }

        public bool RequiredOnModels
        {
            get
            {
                return this.pDList_RequiredOnModelsField;
            }
            set
            {
                this.pDList_RequiredOnModelsField = value;
            }
        }

        /// <summary>
        /// The list is exposed directly, so duplicate strings and null entries are kept exactly as
        /// they are added.
        /// </summary>
        public System.Collections.Generic.List<string> ConditionValues
        {
            get
            {
                return this.pDList_ConditionValuesField;
            }
            set
            {
                this.pDList_ConditionValuesField = value;
            }
        }

        /// <summary>
        /// Nothing limits depth or stops an instance from appearing in its own subtree. Code that
        /// walks this tree recursively should allow for that.
        /// </summary>
        public System.Collections.Generic.List<ViewPropertyDefinition> Children
        {
            get
            {
                return this.pDList_ChildrenField;
            }
            set
            {
                this.pDList_ChildrenField = value;
            }
        }

        /// <summary>
        /// When omitted from input it stays null, which is distinct from a master ID of 0.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Nullable<int> CopiedFromMasterID
        {
            get
            {
                return this.pDList_CopiedFromMasterIDField;
            }
            set
            {
                this.pDList_CopiedFromMasterIDField = value;
            }
        }

        /// <summary>
        /// When omitted from input this enum keeps its zero value, whichever member that is.
        /// </summary>
        [DataMember(IsRequired = false)]
        public UnitTypeEnum UnitType
        {
            get
            {
                return this.pDList_UnitTypeField;
            }
            set
            {
                this.pDList_UnitTypeField = value;
            }
        }


        /// <summary>
        /// When omitted from input it stays null. Nothing links it to UnitType or checks the two
        /// against each other.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string CustomUnit
        {
            get
            {
                return this.pDList_CustomUnitField;
            }
            set
            {
                this.pDList_CustomUnitField = value;
            }
        }
    }
}
