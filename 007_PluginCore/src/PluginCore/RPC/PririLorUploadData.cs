/*
 * Defines the data shapes passed over RPC for an upload and for a box comment's saved view.
 * PririLorUploadData bundles columns, folders, files and optional package items.
 * BoxCommentLocationModel stores a camera (view point, direction, up vector, field of view,
 * projection) with its clipping planes, its selected, colored and peeled elements, and building
 * references. The smaller classes are its list items, plus a notified-user record. No type holds
 * logic, so callers set and read every property.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorUploadData
    {
        public List<PririLorColumn> Columns { get; set; }
        public List<PririLorFolder> Folders { get; set; }
        public List<PririLorFile> Files { get; set; }

        /// <summary>
        /// ShowStatusColumn, PackageUploadItems and PackageRequired carry DataMember with
        /// IsRequired set to false, unlike the three lists above.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool ShowStatusColumn { get; set; }

        [DataMember(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems { get; set; }

        [DataMember(IsRequired = false)]
        public bool PackageRequired { get; set; }

    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModel
    {
        public ViewLocationState LocationState { get; set; }
        public string Guid { get; set; }
        public PostLocationImage Snapshot { get; set; }
        public string SnapshotCachePath { get; set; }
        /// <summary>
        /// Index, AspectRatio, ViewToWorldScale, BuildingID and BuildingBaseID are nullable, so
        /// null can mean "unset". FieldOfView is a plain double and defaults to 0 when nothing
        /// assigns it.
        /// </summary>
        public int? Index { get; set; }
        public Vector3D ViewPoint { get; set; }
        public Vector3D Direction { get; set; }
        public Vector3D UpVector { get; set; }

        [DataMember(IsRequired = false)]
        public double? AspectRatio { get; set; }

        public double FieldOfView { get; set; }

        public double? ViewToWorldScale { get; set; }

        public CameraProjectionTypeEnum CameraProjectionType { get; set; }

        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }

        public List<BoxCommentLocationModelComponent> SelectedElements { get; set; }

        public List<BoxCommentLocationModelColoring> ColorMappings { get; set; }

        public List<BoxCommentLocationModelComponent> PeelingElements { get; set; }

        public bool ElementsDefaultHidden { get; set; }

        public string ExcessiveBCFComponentsMessage { get; set; }

        public int? BuildingID { get; set; }

        public int? BuildingBaseID { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModelClippingPlane
    {
        public Vector3D Location { get; set; }
        public Vector3D Direction { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModelColoring
    {
        [DataMember(IsRequired = false)]
        public string AuthoringToolID { get; set; }

        /// <summary>
        /// Each coloring pairs an element, found by IfcGuid and optionally AuthoringToolID, with a
        /// Color string whose format nothing here constrains.
        /// </summary>
        public string IfcGuid { get; set; }

        public string Color { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModelComponent
    {
        [DataMember(IsRequired = false)]
        public string AuthoringToolID { get; set; }

        /// <summary>
        /// A component carries three separate identifiers, and nothing in this class requires any
        /// of them to be set.
        /// </summary>
        public string IfcGuid { get; set; }
        public string UniqueID { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentNotifiedUser
    {
        public int SiteUserID { get; set; }
        public string Name { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
    }
}
