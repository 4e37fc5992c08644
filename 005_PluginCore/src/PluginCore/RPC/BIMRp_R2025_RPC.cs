/*
 * Plain data-transfer types for the RPC layer, each holding private backing fields behind get/set
 * properties that store and return values unchanged, with no validation or logic. Nothing is
 * initialized, so reference members start as null, numeric and bool members as zero or false, and
 * dates as DateTime.MinValue until a caller or deserializer assigns them. A few members carry
 * DataMemberAttribute with IsRequired = false, marking them optional, while the rest have no
 * attribute. All six classes are marked ComVisible(false), which hides them from COM interop.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Web;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Form = System.Windows.Forms.Form;


namespace PluginCore.RPC {
    /// <summary>
    /// Pairs a string ExternalID with an integer ID. ID reads 0 until assigned, so this class alone
    /// cannot tell an unset ID from a real 0.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class UploadResultDrawingInfo {
        private string _ExternalID;
        private int _ID;
        public string ExternalID {
            get {
                return this._ExternalID;
            }
            set {
                this._ExternalID = value;
            }
        }
        public int ID {
            get {
                return this._ID;
            }
            set {
                this._ID = value;
            }
        }
    }


    /// <summary>
    /// Holds a validation outcome at two levels: overall lists of error and warning texts, a single
    /// overall error string, and per-file lists of KeyValueStringString entries. No list is created
    /// here, so a fresh instance returns null from every list property, and readers must check for
    /// null before iterating or adding.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ValidationResult {
        private List<string> _errors;
        private List<string> _warnings;
        private string _overAllError;
        /// <summary>
        /// Both per-file collections stay null until a caller or deserializer assigns them; the
        /// class never creates them itself.
        /// </summary>
        private List<KeyValueStringString> _fileGUIDToError;
        private List<KeyValueStringString> _fileGUIDToWarnings;
        public List<string> errors {
            get {
                return this._errors;
            }
            set {
                this._errors = value;
            }
        }
        public List<string> warnings {
            get {
                return this._warnings;
            }
            set {
                this._warnings = value;
            }
        }
        /// <summary>
        /// Marked optional through IsRequired = false, as are the two per-file lists below, while
        /// errors and warnings carry no such mark.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string overAllError {
            get {
                return this._overAllError;
            }
            set {
                this._overAllError = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToError {
            get {
                return this._fileGUIDToError;
            }
            set {
                this._fileGUIDToError = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToWarnings {
            get {
                return this._fileGUIDToWarnings;
            }
            set {
                this._fileGUIDToWarnings = value;
            }
        }
    }



    /// <summary>
    /// Describes a building with two integer identifiers, a name, a cache path and an optional tag.
    /// Unassigned integers read as 0 and unassigned strings as null.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewBuilding {
        private int _BuildingID;
        private int _BaseID;
        private string _Name;
        private string _CachePath;
        private string _Tag;
        public int BuildingID {
            get {
                return this._BuildingID;
            }
            set {
                this._BuildingID = value;
            }
        }
        public int BaseID {
            get {
                return this._BaseID;
            }
            set {
                this._BaseID = value;
            }
        }
        public string Name {
            get {
                return this._Name;
            }
            set {
                this._Name = value;
            }
        }
        public string CachePath {
            get {
                return this._CachePath;
            }
            set {
                this._CachePath = value;
            }
        }
        /// <summary>
        /// Tag is the only member of this class marked optional.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string Tag {
            get {
                return this._Tag;
            }
            set {
                this._Tag = value;
            }
        }
    }



    /// <summary>
    /// A minimal group record made of an integer ID, which defaults to 0, and a name, which
    /// defaults to null.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewCaptureGroup {
        private int _ID;
        private string _Name;
        public int ID {
            get {
                return this._ID;
            }
            set {
                this._ID = value;
            }
        }
        public string Name {
            get {
                return this._Name;
            }
            set {
                this._Name = value;
            }
        }
    }


    /// <summary>
    /// Holds the metadata of one view fragment: its file and package paths, identifiers, geometry
    /// and bounding strings, sheet name and upload time. The strings are stored exactly as given
    /// and nothing here parses them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewFragment {
        private string _FileName;
        private string _ExternalID;
        private string _GeometrySelection;
        private string _BoundingVolume;
        private DateTime _UploadedDate;
        private bool _IsMainFile;
        private string _PackagePath;
        private string _SheetName;
        private string _DrawingExternalID;
        public string FileName {
            get {
                return this._FileName;
            }
            set {
                this._FileName = value;
            }
        }
        public string ExternalID {
            get {
                return this._ExternalID;
            }
            set {
                this._ExternalID = value;
            }
        }
        public string GeometrySelection {
            get {
                return this._GeometrySelection;
            }
            set {
                this._GeometrySelection = value;
            }
        }
        public string BoundingVolume {
            get {
                return this._BoundingVolume;
            }
            set {
                this._BoundingVolume = value;
            }
        }
        /// <summary>
        /// DateTime is a value type, so an unassigned UploadedDate reads as DateTime.MinValue
        /// rather than null. Code that needs to detect a missing date must compare against that
        /// value.
        /// </summary>
        public DateTime UploadedDate {
            get {
                return this._UploadedDate;
            }
            set {
                this._UploadedDate = value;
            }
        }
        /// <summary>
        /// Defaults to false, so a fragment counts as not the main file unless a caller or
        /// deserializer sets this explicitly.
        /// </summary>
        public bool IsMainFile {
            get {
                return this._IsMainFile;
            }
            set {
                this._IsMainFile = value;
            }
        }
        public string PackagePath {
            get {
                return this._PackagePath;
            }
            set {
                this._PackagePath = value;
            }
        }
        public string SheetName {
            get {
                return this._SheetName;
            }
            set {
                this._SheetName = value;
            }
        }
        public string DrawingExternalID {
            get {
                return this._DrawingExternalID;
            }
            set {
                this._DrawingExternalID = value;
            }
        }
    }

    /// <summary>
    /// Describes a level with a name, an external ID, an optional elevation, default drawing
    /// references and a user type.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewLevel {
        private string _Name;
        private string _ExternalID;
        /// <summary>
        /// Nullable so a level can have no elevation at all. Null here is distinct from an
        /// elevation of 0.0, which is a real value.
        /// </summary>
        private Nullable<double> _Elevation;
        private string _DefaultDrawingName;
        private string _DefaultDrawingExternalID;
        /// <summary>
        /// An enum field, so when never assigned it holds the enum's zero value rather than null.
        /// </summary>
        private LevelUserTypeEnum _UserType;
        public string Name {
            get {
                return this._Name;
            }
            set {
                this._Name = value;
            }
        }
        public string ExternalID {
            get {
                return this._ExternalID;
            }
            set {
                this._ExternalID = value;
            }
        }
        public Nullable<double> Elevation {
            get {
                return this._Elevation;
            }
            set {
                this._Elevation = value;
            }
        }
        public string DefaultDrawingName {
            get {
                return this._DefaultDrawingName;
            }
            set {
                this._DefaultDrawingName = value;
            }
        }
        public string DefaultDrawingExternalID {
            get {
                return this._DefaultDrawingExternalID;
            }
            set {
                this._DefaultDrawingExternalID = value;
            }
        }
        public LevelUserTypeEnum UserType {
            get {
                return this._UserType;
            }
            set {
                this._UserType = value;
            }
        }
    }
    
}
