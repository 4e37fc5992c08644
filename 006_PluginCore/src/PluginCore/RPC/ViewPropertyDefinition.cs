/*
 * Carries one property definition as a plain data object for remote calls: identifiers, name and
 * flags, value type and usage, enumeration items, COBie column data, switches for drawings,
 * documents and models, and nested child definitions. It holds no logic; every member is an
 * auto-property with a public getter and setter, so callers fill and read it directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// Hidden from COM clients even when the assembly itself is COM-visible.
    /// </summary>
    [ComVisible(false)]
    public class ViewPropertyDefinition
    {
        public int ID { get; set; }
        public int MasterID { get; set; }
        public int ParentMasterID { get; set; }
        public int CommitLogID { get; set; }
        public int ProjectTemplateID { get; set; }

        public string Name { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsActive { get; set; }
        public bool IsVariable { get; set; }

        public PropertyTypeEnum ValueType { get; set; }
        public PropertyUsageEnum Usage { get; set; }
        public string ValueDefinition { get; set; }
       
        public int Order { get; set; }
        /// <summary>
        /// These nullable IDs can stay null when no type, tender, naming element or payment
        /// agreement is linked, while the plain int IDs above default to zero instead.
        /// </summary>
        public int? TypeID { get; set; }
        public int? TenderID { get; set; }
        public int? NamingElementID { get; set; }
        public int? PaymentAgreementID { get; set; }

        public string LegacyID { get; set; }
        public string MatchName { get; set; }

        public List<EnumerationItem> EnumListItems { get; set; }
        /// <summary>
        /// Marked as not required, so incoming data that lacks this member can still be read;
        /// ProjectID, CopiedFromMasterID, UnitType and CustomUnit carry the same mark.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<EnumerationItemSafety> EnumListItemsSafety { get; set; }

        public string DefaultValue { get; set; }

        // COBie
        public int ColumnInCOBie { get; set; }
        [DataMember(IsRequired = false)]
        public int? ProjectID { get; set; }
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

        /// <summary>
        /// Enabled and Required flags are kept separately for drawings, documents and models, and
        /// nothing here keeps them consistent with each other.
        /// </summary>
        public bool EnabledOnDrawings { get; set; }
        public bool EnabledOnDocuments { get; set; }
        public bool EnabledOnModels { get; set; }

        public bool RequiredOnDrawings { get; set; }
        public bool RequiredOnDocuments { get; set; }
        public bool RequiredOnModels { get; set; }

        public List<string> ConditionValues { get; set; }
        /// <summary>
        /// Child definitions have this same type, so definitions can form a tree; the list is null
        /// until a caller sets it.
        /// </summary>
        public List<ViewPropertyDefinition> Children { get; set; }

        [DataMember(IsRequired = false)]
        public int? CopiedFromMasterID { get; set; }

        [DataMember(IsRequired = false)]
        public UnitTypeEnum UnitType { get; set; }

        [DataMember(IsRequired = false)]
        public string CustomUnit { get; set; }
    }
}
