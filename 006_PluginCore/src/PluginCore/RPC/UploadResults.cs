using System.Collections.Generic;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps these records out of COM type exposure even when the assembly itself
    /// is visible to COM.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class UploadResultDrawingInfo
    {
        public string ExternalID { get; set; }
        public int ID { get; set; }
    }
    
    /// <summary>
    /// None of these lists has an initializer, so each is null rather than empty until assigned,
    /// and readers need a null check before iterating.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ValidationResult
    {
        /// <summary>
        /// These are errors that were not physically tied to any particular file, e.g. a building sanity check
        /// </summary>
        public List<string> errors { get; set; }
        /// <summary>
        /// These are warnings that were not physically tied to any particular file, e.g. a building sanity check
        /// </summary>
        public List<string> warnings { get; set; }
        /// <summary>
        /// A catch-all for if the validation could not even run
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string overAllError { get; set; }
        /// <summary>
        /// Used to map a batch of strings back to file GUIDs / ExternalIDs
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToError { get; set; }
        /// <summary>
        /// Used to map a batch of strings back to file GUIDs / ExternalIDs
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToWarnings { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewBuilding
    {
        public int BuildingID { get; set; }
        public int BaseID { get; set; }
        public string Name { get; set; }
        public string CachePath { get; set; }
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string Tag { get; set; }
    }
    
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewCaptureGroup
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
    /// <summary>
    /// Represents a fragment of the RVT project
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewFragment
    {
        /// <summary>
        /// The file name of the fragment's source
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// The GUID of the fragment's source
        /// </summary>
        public string ExternalID { get; set; }

        public string GeometrySelection { get; set; }

        public string BoundingVolume { get; set; }

        /// <summary>
        /// Not nullable, unlike ViewBuildingModel.UploadedDate: an unset value reads as
        /// DateTime.MinValue, so a null check cannot detect a missing date here.
        /// </summary>
        public System.DateTime UploadedDate { get; set; }

        public bool IsMainFile { get; set; }

        public string PackagePath { get; set; }
        
        public string SheetName { get; set; }

        public string DrawingExternalID { get; set; }
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewLevel
    {
        public string Name { get; set; }
        public string ExternalID { get; set; }
        /// <summary>
        /// Nullable so a level can be carried without a known elevation; check HasValue before
        /// using it in arithmetic or comparisons.
        /// </summary>
        public double? Elevation { get; set; }
        public string DefaultDrawingName { get; set; }
        public string DefaultDrawingExternalID { get; set; }
        public LevelUserTypeEnum UserType { get; set; }
    }
}
