using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// Class that holds settings related to the PririLor plugin
    /// This is serialized in the BIM2BoxPackage
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorSettings
    {
        /// <summary>
        /// The BIMDataProjectID for the current project
        /// </summary>
        private int projectID;
        /// <summary>
        /// Gets or sets the BIMDataProjectID for the current project
        /// </summary>
        public int ProjectID { get { return projectID; } set { projectID = value; } }

        /// <summary>
        /// Does the project related to this Revit model have a box page (FileUpload.aspx)?
        /// </summary>
        private bool hasBoxPage;
        /// <summary>
        /// Gets or sets either Does the project related to this Revit model have a box page (FileUpload.aspx)?
        /// </summary>
        public bool HasBoxPage { get { return hasBoxPage; } set { hasBoxPage = value; } }

        /// <summary>
        /// Should all hidden models be uploaded to Box?
        /// </summary>
        private bool uploadAllHidden;
        /// <summary>
        /// Gets or sets either Should all hidden models be uploaded to Box?
        /// </summary>
        public bool UploadAllHiddden { get { return uploadAllHidden; } set { uploadAllHidden = value; } }

        /// <summary>
        /// Is uploading to Box required for this project/building?
        /// </summary>
        private bool boxUploadRequired;
        /// <summary>
        /// Gets or sets either Is uploading to Box required for this project/building?
        /// </summary>
        public bool BoxUploadRequired { get { return boxUploadRequired; } set { boxUploadRequired = value; } }

        /// <summary>
        /// Do users have the option of showing or hiding a log panel during upload?
        /// </summary>
        private bool showUploadLogTextBox;
        /// <summary>
        /// Gets or sets either Do users have the option of showing or hiding a log panel during upload?
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool ShowUploadLogTextBox { get { return showUploadLogTextBox; } set { showUploadLogTextBox = value; } }

        /// <summary>
        /// Does this project use 'Packaged Models' which can update multiple objects at a time
        /// </summary>
        private bool showPackages;
        /// <summary>
        /// Gets or sets either Does this project use 'Packaged Models' which can update multiple objects at a time
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool ShowPackages { get { return showPackages; } set { showPackages = value; } }

        /// <summary>
        /// The allowed drawing file extensions for the project
        /// </summary>
        private List<string> allowedDrawingExtension;
        /// <summary>
        /// The allowed drawing file extensions for the project
        /// </summary>
        public List<string> AllowedDrawingExtension { get { return allowedDrawingExtension; } set { allowedDrawingExtension = value; } }

        /// <summary>
        /// The allowed model file extensions for the project
        /// </summary>
        private List<string> allowedModelExtension;
        /// <summary>
        /// The allowed model file extensions for the project
        /// </summary>
        public List<string> AllowedModelExtension { get { return allowedModelExtension; } set { allowedModelExtension = value; } }
    }
}
