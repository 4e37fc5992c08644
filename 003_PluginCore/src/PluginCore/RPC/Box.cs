/*
 * Holds the plain data records passed through the RPC layer: a property definition with its type,
 * sample values and dropdown choices; project-level upload settings; the columns, folders, files
 * and package items for an upload; and a user notified of a comment. Each class is only private
 * fields behind get/set properties, with no validation, logic or shared state, so callers may set
 * members in any order. Every reference-type member, including each list, starts as null and stays
 * null until assigned, so readers must check before use.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// Hidden from COM clients. Describes one property definition, identified by an integer ID and
    /// typed by PropertyTypeEnum.
    /// </summary>
    [ComVisible(false)]
    public class PririLorProperty
    {
        #region DataMembers
        private int propertyDefinitionMasterID;
        private PropertyTypeEnum propertyType;
        private string dummyString;
        /// <summary>
        /// Nullable, so null means no date is set, which a plain DateTime could not express.
        /// </summary>
        private DateTime? dummyDateTime;
        /// <summary>
        /// Null until assigned rather than an empty list, so "not supplied" and "no choices" are
        /// different states.
        /// </summary>
        private List<string> dropdownValues;
        private string propertyName;
        #endregion

        #region Properties
        public int PropertyDefinitionMasterID
        {
            get { return this.propertyDefinitionMasterID; }
            set { this.propertyDefinitionMasterID = value; }
        }

        public PropertyTypeEnum PropertyType
        {
            get { return this.propertyType; }
            set { this.propertyType = value; }
        }

        public string DummyString
        {
            get { return this.dummyString; }
            set { this.dummyString = value; }
        }

        public DateTime? DummyDateTime
        {
            get { return this.dummyDateTime; }
            set { this.dummyDateTime = value; }
        }

        public List<string> DropdownValues
        {
            get { return this.dropdownValues; }
            set { this.dropdownValues = value; }
        }

        public string PropertyName
        {
            get { return this.propertyName; }
            set { this.propertyName = value; }
        }
        #endregion
    }

    /// <summary>
    /// Per-project upload options keyed by ProjectID. Every flag starts as false until set, and
    /// nothing here checks that the flags agree with each other.
    /// </summary>
    [ComVisible(false)]
    public class PririLorSettings
    {
        #region DataMembers
        private int projectID;
        private bool hasBoxPage;
        private bool uploadAllHiddden;
        private bool boxUploadRequired;
        private bool showUploadLogTextBox;
        private bool showPackages;
        /// <summary>
        /// These extension lists may be null. The class sets no format rule for their entries, such
        /// as case or a leading dot, so any comparison against file names must settle that itself.
        /// </summary>
        private List<string> allowedDrawingExtension;
        private List<string> allowedModelExtension;
        #endregion

        #region Properties
        public int ProjectID
        {
            get { return this.projectID; }
            set { this.projectID = value; }
        }

        public bool HasBoxPage
        {
            get { return this.hasBoxPage; }
            set { this.hasBoxPage = value; }
        }

        public bool UploadAllHiddden
        {
            get { return this.uploadAllHiddden; }
            set { this.uploadAllHiddden = value; }
        }

        public bool BoxUploadRequired
        {
            get { return this.boxUploadRequired; }
            set { this.boxUploadRequired = value; }
        }

        /// <summary>
        /// Marked optional for data-contract serialization: if incoming data omits this member, no
        /// error is raised and the value stays false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool ShowUploadLogTextBox
        {
            get { return this.showUploadLogTextBox; }
            set { this.showUploadLogTextBox = value; }
        }

        [DataMember(IsRequired = false)]
        public bool ShowPackages
        {
            get { return this.showPackages; }
            set { this.showPackages = value; }
        }

        public List<string> AllowedDrawingExtension
        {
            get { return this.allowedDrawingExtension; }
            set { this.allowedDrawingExtension = value; }
        }

        public List<string> AllowedModelExtension
        {
            get { return this.allowedModelExtension; }
            set { this.allowedModelExtension = value; }
        }
        #endregion
    }

    /// <summary>
    /// Bundles what an upload view needs: column, folder and file lists plus package items. The
    /// lists are independent, and nothing here ties a file to a folder or a column.
    /// </summary>
    [ComVisible(false)]
    public class PririLorUploadData
    {
        #region DataMembers
        private List<PririLorColumn> columns;
        private List<PririLorFolder> folders;
        private List<PririLorFile> files;
        private bool showStatusColumn;
        private List<PririLorPackageUploadItem> packageUploadItems;
        private bool packageRequired;
        #endregion

        #region Properties
        public List<PririLorColumn> Columns
        {
            get { return this.columns; }
            set { this.columns = value; }
        }

        public List<PririLorFolder> Folders
        {
            get { return this.folders; }
            set { this.folders = value; }
        }

        public List<PririLorFile> Files
        {
            get { return this.files; }
            set { this.files = value; }
        }

        [DataMember(IsRequired = false)]
        public bool ShowStatusColumn
        {
            get { return this.showStatusColumn; }
            set { this.showStatusColumn = value; }
        }

        /// <summary>
        /// Optional like ShowStatusColumn. When omitted it stays null, so PackageRequired set to
        /// true alongside a null list is a state this class allows.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems
        {
            get { return this.packageUploadItems; }
            set { this.packageUploadItems = value; }
        }

        [DataMember(IsRequired = false)]
        public bool PackageRequired
        {
            get { return this.packageRequired; }
            set { this.packageRequired = value; }
        }
        #endregion
    }

    /// <summary>
    /// One user to notify about a comment, keyed by SiteUserID. Name, Company and Email are free
    /// strings with no format or presence check.
    /// </summary>
    [ComVisible(false)]
    public class BoxCommentNotifiedUser
    {
        #region DataMembers
        private int siteUserID;
        private string name;
        private string company;
        private string email;
        #endregion

        #region Properties
        public int SiteUserID
        {
            get { return this.siteUserID; }
            set { this.siteUserID = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Company
        {
            get { return this.company; }
            set { this.company = value; }
        }

        public string Email
        {
            get { return this.email; }
            set { this.email = value; }
        }
        #endregion
    }
}
