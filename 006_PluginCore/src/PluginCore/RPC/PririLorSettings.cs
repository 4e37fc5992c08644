namespace PluginCore.RPC
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// RPC method return value for CAD Uploader
    /// </summary>
    [ComVisible(false)]
    public class PririLorSettings
    {
        /// <summary>
        /// All fields keep their language defaults until assigned: zero for the identifier, false
        /// for every flag, and null for both extension lists.
        /// </summary>
        private int projectId;
        private bool hasBoxPage;
        private bool uploadAllHiddden;
        /// <summary>
        /// The backing field name differs from the public name BoxUploadRequired; serializers that
        /// read properties see the public name.
        /// </summary>
        private bool isBoxUploadRequired;
        /// <summary>
        /// Optional on the wire: when absent during data-contract deserialization the flag stays
        /// false and the log textbox is not shown.
        /// </summary>
        private bool showUploadLogTextBox;
        /// <summary>
        /// Optional like the flag above, so a reply without it leaves the packages field hidden.
        /// </summary>
        private bool showPackages;
        /// <summary>
        /// Null until set; code reading this or the model list should handle null as well as an
        /// empty list.
        /// </summary>
        private List<string> allowedDrawingExtension;
        private List<string> allowedModelExtension;
        /// <summary>
        /// Gets or sets the project Id.
        /// </summary>
        /// <value>
        /// The project unique identifier.
        /// </value>
        public int ProjectID
        {
            get => this.projectId;
            set => this.projectId = value;
        }

        /// <summary>
        /// Gets or sets value indicating if plugin settings has box page. If true, UploadSettingsPage class will be displayed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has box page]; otherwise, <c>false</c>.
        /// </value>
        public bool HasBoxPage
        {
            get => this.hasBoxPage;
            set => this.hasBoxPage = value;
        }

        /// <summary>
        /// Gets or sets a value indicating if upload hidden element/objects as well
        /// </summary>
        /// <value>
        ///   <c>true</c> if upload all; otherwise, <c>false</c>.
        /// </value>
        public bool UploadAllHiddden
        {
            get => this.uploadAllHiddden;
            set => this.uploadAllHiddden = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether box upload is required.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [box upload required]; otherwise, <c>false</c>.
        /// </value>
        public bool BoxUploadRequired
        {
            get => this.isBoxUploadRequired;
            set => this.isBoxUploadRequired = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether upload logging in html format will be displayed in a textbox field
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show upload log text box]; otherwise, <c>false</c>.
        /// </value>
        [DataMember(IsRequired = false)]
        public bool ShowUploadLogTextBox
        {
            get => this.showUploadLogTextBox;
            set => this.showUploadLogTextBox = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether upload packages field will be displayed. Default false
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show packages]; otherwise, <c>false</c>.
        /// </value>
        [DataMember(IsRequired = false)]
        public bool ShowPackages
        {
            get => this.showPackages;
            set => this.showPackages = value;
        }

        /// <summary>
        /// Gets or sets the allowed drawing extension.
        /// </summary>
        /// <value>
        /// The allowed drawing extension.
        /// </value>
        public List<string> AllowedDrawingExtension
        {
            // The list is returned by reference, so callers that add or remove extensions change
            // these settings directly.
            get => this.allowedDrawingExtension;
            set => this.allowedDrawingExtension = value;
        }
        /// <summary>
        /// Gets or sets the allowed model extension.
        /// </summary>
        /// <value>
        /// The allowed model extension.
        /// </value>
        public List<string> AllowedModelExtension
        {
            get => this.allowedModelExtension;
            set => this.allowedModelExtension = value;
        }
    }
}
