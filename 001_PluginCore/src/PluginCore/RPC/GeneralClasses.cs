using System;
using System.Collections.Generic;
using System.Linq;

namespace PluginCore.RPC
{
    /// <summary>
    /// Information about a property for a selected element.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorProperty
    {
        /// <summary>
        /// General information about a property from root session.
        /// </summary>
        public int PropertyDefinitionMasterID { get; set; }

        /// <summary>
        /// The data type of the property.
        /// </summary>
        public PropertyTypeEnum PropertyType { get; set; }

        /// <summary>
        /// The string data to be uploaded to the server.
        /// </summary>
        public string DummyString { get; set; }

        /// <summary>
        /// The date data to be uploaded to the server.
        /// </summary>
        public DateTime? DummyDateTime { get; set; }

        /// <summary>
        /// The selected Property's Dropdown Values.
        /// </summary>
        public List<string> DropdownValues { get; set; }

        /// <summary>
        /// Revit Parameter Name.
        /// </summary>
        public string PropertyName { get; set; }
    }

    /// <summary>
    /// Settings usable for the Plugin.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorSettings
    {
        /// <summary>
        /// The ID of the Project.
        /// </summary>
        public int ProjectID { get; set; }

        /// <summary>
        /// Whether or not the Box page will be hidden at the start.
        /// </summary>
        public bool HasBoxPage { get; set; }

        /// <summary>
        /// Marks if every element in the file will be uploaded.
        /// </summary>
        public bool UploadAllHiddden { get; set; }

        /// <summary>
        /// Whether or not the  'Save to Box' button will be shown.
        /// </summary>
        public bool BoxUploadRequired { get; set; }

        /// <summary>
        /// Whether or not the log textbox will be shown
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool ShowUploadLogTextBox { get; set; }

        /// <summary>
        /// Whether package options are shown. Marked not required, so a settings payload without
        /// this member still reads, leaving it false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool ShowPackages { get; set; }


        /// <summary>
        /// Drawing types that are allowed to be opened from Box.
        /// </summary>
        public List<string> AllowedDrawingExtension { get; set; }

        /// <summary>
        /// Model extensions that are allowed to be opened.
        /// </summary>
        public List<string> AllowedModelExtension { get; set; }
    }


    /// <summary>
    /// an Upload or Action request. Contains the data to be uploaded to the server, with
    /// relevant settings.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorUploadData
    {
        /// <summary>
        /// The column data to be uploaded. Property values for each property, element info, etc.
        /// </summary>
        public List<PririLorColumn> Columns { get; set; }

        /// <summary>
        /// Folder name and location.
        /// </summary>
        public List<PririLorFolder> Folders { get; set; }

        /// <summary>
        /// File data, includes name, and ready state.
        /// </summary>
        public List<PririLorFile> Files { get; set; }

        /// <summary>
        /// Whether or not to show the status column in the HTML table.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool ShowStatusColumn { get; set; }

        /// <summary>
        /// Package items sent with the upload. Marked not required, so a payload without them
        /// leaves this list null rather than empty; check for null before enumerating.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems { get; set; }

        /// <summary>
        /// Marked not required, so when the member is absent it stays false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool PackageRequired { get; set; }
    }
}
