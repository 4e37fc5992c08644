/*
 * Carries one property definition as a plain data object with only auto-properties and no logic,
 * so any validation or defaults come from whoever fills it. The class is hidden from COM, holds
 * child definitions of its own type, and marks a few members as not required when read as a data
 * contract.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ViewPropertyDefinition
    {
        //Ids
        public int ID { get; set; }
        /// <summary>
        /// Plain int IDs default to 0 when unset, so 0 and a real ID cannot be told apart here.
        /// </summary>
        public int MasterID { get; set; }
        public int ParentMasterID { get; set; }
        public int CommitLogID { get; set; }
        public int ProjectTemplateID { get; set; }
        public string Name { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsActive { get; set; }
        public bool IsVariable { get; set; }
        //Enums
        public PropertyTypeEnum ValueType { get; set; }
        public PropertyUsageEnum Usage { get; set; }
        public string ValueDefinition { get; set; }
        public int Order { get; set; }
        /// <summary>
        /// These four IDs are nullable, so null can mark a missing link apart from 0.
        /// </summary>
        public int? TypeID { get; set; }
        public int? TenderID { get; set; }
        public int? NamingElementID { get; set; }
        public int? PaymentAgreementID { get; set; }
        public string LegacyID { get; set; }
        public string MatchName { get; set; }
        /// <summary>
        /// Collection properties have no initializer and stay null until assigned, so readers
        /// should check before iterating.
        /// </summary>
        public List<EnumerationItem> EnumListItems { get; set; }
        /// <summary>
        /// IsRequired false lets a data-contract serializer that reads this attribute accept input
        /// lacking the member.
        /// </summary>
        [DataMember(IsRequired = false)] public List<EnumerationItemSafety> EnumListItemsSafety { get; set; }
        public string DefaultValue { get; set; }
        public int ColumnInCOBie { get; set; }
        [DataMember(IsRequired = false)] public int? ProjectID { get; set; }
        public string NameInCOBie { get; set; }
        public bool IsRequired { get; set; }
        public bool IsRequiredOnClose { get; set; }
        public bool SummationEnabled { get; set; }
        public bool ContainsCorruptData { get; set; }
        public TenderPropertyTypeEnum TenderType { get; set; }
        public bool IsSelected { get; set; }
        public string Description { get; set; }
        public List<RemoteDescriptionFile> DescriptionFiles { get; set; }
        public bool isRequiredAtHandover { get; set; }
        public int ColumnWidth { get; set; }
        public bool ShowInList { get; set; }
        public bool IsHardcoded { get; set; }
        public bool CanBeDeleted { get; set; }
        public bool IsSystemProperty { get; set; }
        public bool IsImportable { get; set; }
        public bool EnabledOnDrawings { get; set; }
        public bool EnabledOnDocuments { get; set; }
        public bool EnabledOnModels { get; set; }
        public bool RequiredOnDrawings { get; set; }
        public bool RequiredOnDocuments { get; set; }
        public bool RequiredOnModels { get; set; }
        public List<string> ConditionValues { get; set; }
        /// <summary>
        /// Each child is a full definition of the same type, so definitions can nest to any depth
        /// as a tree.
        /// </summary>
        public List<ViewPropertyDefinition> Children { get; set; }
        [DataMember(IsRequired = false)] public int? CopiedFromMasterID { get; set; }
        [DataMember(IsRequired = false)] public UnitTypeEnum UnitType { get; set; }
        [DataMember(IsRequired = false)] public string CustomUnit { get; set; }
    }
}
