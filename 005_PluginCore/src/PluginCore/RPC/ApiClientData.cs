using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using PluginCore.Log;
using PluginCore.RPC;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ShareRevitPlugin;
using ShareRevitPlugin.Models;
using ShareRevitPlugin.ErrorHandler;

namespace PluginCore.RPC
{
    /// <summary>
    /// Upload settings for one project. ComVisible(false) keeps the type hidden from COM even if
    /// the assembly is exposed. AllowedDrawingExtension and AllowedModelExtension are null until
    /// set. Code that checks a file extension against them must handle a null list as well as an
    /// empty one.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorSettings
    {


        /// <summary>
        /// The project ID for the upload.
        /// </summary>
        public int ProjectID { get; set; }

        /// <summary>
        /// Set to true, if this model already exists in Box SmartBIM.
        /// </summary>
        public bool HasBoxPage { get; set; }
        /// <summary>
        /// Flag that indicates if we should upload all non-visible elements into the model.
        /// </summary>
        public bool UploadAllHiddden { get; set; }
        /// <summary>
        /// Flag that indicates if this project requires a Box upload.
        /// </summary>
        public bool BoxUploadRequired { get; set; }
        /// <summary>
        /// Flag that indicates if the upload log text box should be shown or not.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool ShowUploadLogTextBox { get; set; }
        /// <summary>
        /// Flag that indicates if the existing packages section should be shown or not.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool ShowPackages { get; set; }
        /// <summary>
        /// The sheet and schedule extensions that are allowed to be uploaded
        /// </summary>
        public List<string> AllowedDrawingExtension { get; set; }
        /// <summary>
        /// The views and 3d plans extensions that are allowed to be uploaded
        /// </summary>
        public List<string> AllowedModelExtension { get; set; }

    }


    /// <summary>
    /// Project structure shown to the user for an upload: columns, folders, files and package
    /// items. The lists are never initialized here and stay null until assigned, so callers must
    /// handle both null and empty. The DataMember attributes take effect only under a data
    /// contract. This class has no DataContract attribute, so a data contract serializer treats
    /// every public property alike.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorUploadData
    {


        /// <summary>
        /// The columns the project has defined.
        /// </summary>
        public List<PririLorColumn> Columns { get; set; }

        /// <summary>
        /// The folders the project has defined.
        /// </summary>
        public List<PririLorFolder> Folders { get; set; }

        /// <summary>
        /// The files the project has defined.
        /// </summary>
        public List<PririLorFile> Files { get; set; }

        /// <summary>
        /// Displays the Status column for files and folders if true.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool ShowStatusColumn { get; set; }

        /// <summary>
        /// The package upload items. Each item in the list includes information about a package being uploaded.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems { get; set; }

        /// <summary>
        /// Flag that indicates if a SmartBIM Package is required or not.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool PackageRequired { get; set; }

    }

    /// <summary>
    /// One model property definition. Only one of DummyString and DummyDateTime is expected to
    /// carry the value, and PropertyType tells which. DummyDateTime is nullable, so a date property
    /// with no value is null rather than a default date. DropdownValues is null unless assigned.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorProperty
    {


        /// <summary>
        /// The ID of the property.
        /// </summary>
        public int PropertyDefinitionMasterID { get; set; }
        /// <summary>
        /// The type of the property.
        /// </summary>
        public PropertyTypeEnum PropertyType { get; set; }
        /// <summary>
        /// The string value of the property.
        /// </summary>
        public string DummyString { get; set; }
        /// <summary>
        /// The date value of the property.
        /// </summary>
        public Nullable<DateTime> DummyDateTime { get; set; }
        /// <summary>
        /// The possible values for this property.
        /// </summary>
        public List<string> DropdownValues { get; set; }
        /// <summary>
        /// The property names
        /// </summary>
        public string PropertyName { get; set; }

    }

    /// <summary>
    /// Identifies a model element by up to three ids. AuthoringToolID is the only one marked
    /// optional. IfcGuid and UniqueID are plain strings with no validation here, so any of them may
    /// be null.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModelComponent
    {


        /// <summary>
        /// AuthoringToolID of the component (optional).
        /// </summary>
        [DataMember(IsRequired = false)]
        public string AuthoringToolID { get; set; }

        /// <summary>
        /// IfcGuid of the component.
        /// </summary>
        public string IfcGuid { get; set; }

        /// <summary>
        /// UniqueID of the component.
        /// </summary>
        public string UniqueID { get; set; }

    }

    /// <summary>
    /// Pairs one element, found by IfcGuid or the optional AuthoringToolID, with a color. Color is
    /// stored as a string, and its format is not checked in this class.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModelColoring
    {


        /// <summary>
        /// AuthoringToolID of the component to color (optional).
        /// </summary>
        [DataMember(IsRequired = false)]
        public string AuthoringToolID { get; set; }

        /// <summary>
        /// IfcGuid of the component to color
        /// </summary>
        public string IfcGuid { get; set; }

        /// <summary>
        /// Color of this component.
        /// </summary>
        public string Color { get; set; }

    }

    /// <summary>
    /// One clipping plane. Both the location and the direction are stored as Point3D, so the
    /// direction is a vector held in a point type. Nothing here requires it to be normalized.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModelClippingPlane
    {


        /// <summary>
        /// Location of the clipping plane.
        /// </summary>
        public Point3D Location { get; set; }

        /// <summary>
        /// Direction of the clipping plane.
        /// </summary>
        public Point3D Direction { get; set; }

    }

    /// <summary>
    /// One saved comment viewpoint: camera, clipping planes, element selections and colorings.
    /// Index, AspectRatio, ViewToWorldScale, BuildingID and BuildingBaseID are nullable, so null
    /// means the value was not supplied. FieldOfView is a plain double and reads 0 when unset. None
    /// of the lists have initializers, so a location built without them holds null lists rather
    /// than empty ones. Readers should check for null before iterating. SelectedElements and
    /// PeelingElements share the component type, so they identify elements the same way.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModel
    {


        /// <summary>
        /// Location state of the camera.
        /// </summary>
        public ViewLocationState LocationState { get; set; }

        /// <summary>
        /// Guid of this location.
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// Snapshot of the view.
        /// </summary>
        public PostLocationImage Snapshot { get; set; }

        /// <summary>
        /// Snapshot cache path.
        /// </summary>
        public string SnapshotCachePath { get; set; }

        /// <summary>
        /// Index of this location.
        /// </summary>
        public Nullable<int> Index { get; set; }

        /// <summary>
        /// Viewpoint of the camera.
        /// </summary>
        public Point3D ViewPoint { get; set; }

        /// <summary>
        /// Camera view direction.
        /// </summary>
        public Point3D Direction { get; set; }

        /// <summary>
        /// Camera up vector.
        /// </summary>
        public Point3D UpVector { get; set; }

        /// <summary>
        /// Aspect ratio of the view (optional).
        /// </summary>
        [DataMember(IsRequired = false)]
        public Nullable<double> AspectRatio { get; set; }

        /// <summary>
        /// Field of view of the camera.
        /// </summary>
        public double FieldOfView { get; set; }

        /// <summary>
        /// ViewToWorldScale is the scale from camera view unit to world unit.
        /// </summary>
        public Nullable<double> ViewToWorldScale { get; set; }

        /// <summary>
        /// Projection type of the camera.
        /// </summary>
        public CameraProjectionTypeEnum CameraProjectionType { get; set; }

        /// <summary>
        /// Clipping planes that are saved on this location.
        /// </summary>
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }

        /// <summary>
        /// Selected elements that are saved on this location.
        /// </summary>
        public List<BoxCommentLocationModelComponent> SelectedElements { get; set; }

        /// <summary>
        /// Colorings that are saved on this location.
        /// </summary>
        public List<BoxCommentLocationModelColoring> ColorMappings { get; set; }

        /// <summary>
        /// Peeling elements that are saved on this location.
        /// </summary>
        public List<BoxCommentLocationModelComponent> PeelingElements { get; set; }

        /// <summary>
        /// Flag that indicates if elements are hidden by default.
        /// </summary>
        public bool ElementsDefaultHidden { get; set; }

        /// <summary>
        /// When set, specifies the reason why this comment/location contains a subset of the elements.
        /// </summary>
        public string ExcessiveBCFComponentsMessage { get; set; }

        /// <summary>
        /// The building this location's content is related to.
        /// </summary>
        public Nullable<int> BuildingID { get; set; }

        /// <summary>
        /// The building's base this location's content is related to.
        /// </summary>
        public Nullable<int> BuildingBaseID { get; set; }

    }

    /// <summary>
    /// A user notified about a comment. SiteUserID is the identifier. Name, Company and Email are
    /// strings kept for display and may be null.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentNotifiedUser
    {


        /// <summary>
        /// ID of the user being notified.
        /// </summary>
        public int SiteUserID { get; set; }
        /// <summary>
        /// The Full Name of the SiteUser
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The Company the SiteUser works for
        /// </summary>
        public string Company { get; set; }
        /// <summary>
        /// The Email of the SiteUser
        /// </summary>
        public string Email { get; set; }

    }
}
