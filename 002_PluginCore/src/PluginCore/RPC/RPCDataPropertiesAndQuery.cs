/*
 * Plain data holders in the same backing-field style, with no behaviour. PririLorProperty
 * describes a single property, PririLorSettings holds per-project flags and extension lists, and
 * PririLorUploadData groups lists of columns, folders, files and package items. PririLorUploadData
 * is the only class that composes other types, and it does so only through lists that start as
 * null. Members marked DataMember(IsRequired = false) are declared optional for serialization, and
 * ComVisible(false) hides each class from COM.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// PropertyType sits beside a string, a nullable DateTime and a list of dropdown values.
    /// Nothing in this class ties which of those is filled to the type, so any combination can be
    /// set.
    /// </summary>
    [ComVisible(false)]
    public class PririLorProperty
    {
        int PropertyDefinitionMasterIDvar;
        public int PropertyDefinitionMasterID { get { return PropertyDefinitionMasterIDvar; } set { PropertyDefinitionMasterIDvar = value; } }
        PropertyTypeEnum PropertyTypevar;
        public PropertyTypeEnum PropertyType { get { return PropertyTypevar; } set { PropertyTypevar = value; } }
        string DummyStringvar;
        public string DummyString { get { return DummyStringvar; } set { DummyStringvar = value; } }
        /// <summary>
        /// Nullable, so a missing date is null rather than DateTime.MinValue.
        /// </summary>
        DateTime? DummyDateTimevar;
        public DateTime? DummyDateTime { get { return DummyDateTimevar; } set { DummyDateTimevar = value; } }
        List<string> DropdownValuesvar;
        public List<string> DropdownValues { get { return DropdownValuesvar; } set { DropdownValuesvar = value; } }
        string PropertyNamevar;
        public string PropertyName { get { return PropertyNamevar; } set { PropertyNamevar = value; } }
    }

    [ComVisible(false)]
    public class PririLorSettings
    {
        int ProjectIDvar;
        public int ProjectID { get { return ProjectIDvar; } set { ProjectIDvar = value; } }
        bool HasBoxPagevar;
        public bool HasBoxPage { get { return HasBoxPagevar; } set { HasBoxPagevar = value; } }
        /// <summary>
        /// Keep the spelling UploadAllHiddden as it stands, because serializers and callers bind to
        /// the member name.
        /// </summary>
        bool UploadAllHidddenvar;
        public bool UploadAllHiddden { get { return UploadAllHidddenvar; } set { UploadAllHidddenvar = value; } }
        bool BoxUploadRequiredvar;
        public bool BoxUploadRequired { get { return BoxUploadRequiredvar; } set { BoxUploadRequiredvar = value; } }
        bool ShowUploadLogTextBoxvar;
        [DataMember(IsRequired = false)]
        public bool ShowUploadLogTextBox { get { return ShowUploadLogTextBoxvar; } set { ShowUploadLogTextBoxvar = value; } }
        bool ShowPackagesvar;
        [DataMember(IsRequired = false)]
        public bool ShowPackages { get { return ShowPackagesvar; } set { ShowPackagesvar = value; } }
        /// <summary>
        /// Both extension lists start as null. A null list and an empty list are different states,
        /// and callers must handle each one.
        /// </summary>
        List<string> AllowedDrawingExtensionvar;
        public List<string> AllowedDrawingExtension { get { return AllowedDrawingExtensionvar; } set { AllowedDrawingExtensionvar = value; } }
        List<string> AllowedModelExtensionvar;
        public List<string> AllowedModelExtension { get { return AllowedModelExtensionvar; } set { AllowedModelExtensionvar = value; } }
    }

    [ComVisible(false)]
    public class PririLorUploadData
    {
        List<PririLorColumn> Columnsvar;
        public List<PririLorColumn> Columns { get { return Columnsvar; } set { Columnsvar = value; } }
        List<PririLorFolder> Foldersvar;
        public List<PririLorFolder> Folders { get { return Foldersvar; } set { Foldersvar = value; } }
        List<PririLorFile> Filesvar;
        public List<PririLorFile> Files { get { return Filesvar; } set { Filesvar = value; } }
        bool ShowStatusColumnvar;
        /// <summary>
        /// ShowStatusColumn, PackageUploadItems and PackageRequired are the members declared
        /// optional, so a payload without them leaves them at false, null and false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool ShowStatusColumn { get { return ShowStatusColumnvar; } set { ShowStatusColumnvar = value; } }
        List<PririLorPackageUploadItem> PackageUploadItemsvar;
        [DataMember(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems { get { return PackageUploadItemsvar; } set { PackageUploadItemsvar = value; } }
        /// <summary>
        /// PackageRequired is independent of PackageUploadItems. Nothing here stops it from being
        /// true while that list is null or empty.
        /// </summary>
        bool PackageRequiredvar;
        [DataMember(IsRequired = false)]
        public bool PackageRequired { get { return PackageRequiredvar; } set { PackageRequiredvar = value; } }
    }
}
