/*
 * Describes the saved view behind a comment as plain data: camera placement, projection, clipping
 * planes, and selected, coloured and peeled elements, plus snapshot and building references. The
 * nested types refer to elements by authoring tool ID, IFC GUID or unique ID. No property has an
 * initializer, so the lists stay null and value-typed fields start at zero or false until a caller
 * or deserializer sets them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps this type hidden from COM clients even when the assembly is
    /// COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModel
    {
        public ViewLocationState LocationState { get; set; }

        public string Guid { get; set; }

        public PostLocationImage Snapshot { get; set; }

        public string SnapshotCachePath { get; set; }

        /// <summary>
        /// This is nullable, so an unset index stays distinct from index zero.
        /// </summary>
        public int? Index { get;set;}

        public Vector3 ViewPoint { get; set; }

        public Vector3 Direction { get; set; }

        public Vector3 UpVector { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public double? AspectRatio { get; set; }

        /// <summary>
        /// Unlike AspectRatio and ViewToWorldScale, this is not nullable, so an unset value reads
        /// as 0.
        /// </summary>
        public double FieldOfView { get; set; }

        public double? ViewToWorldScale { get; set; }

        /// <summary>
        /// Toggle between projection modes
        /// </summary>
        public CameraProjectionTypeEnum CameraProjectionType { get; set; }

        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }

        /// <summary>
        /// SelectedElements and PeelingElements share the same component type, so both identify
        /// elements in the same way.
        /// </summary>
        public List<BoxCommentLocationModelComponent> SelectedElements { get; set; }

        public List<BoxCommentLocationModelColoring> ColorMappings { get; set; }

        public List<BoxCommentLocationModelComponent> PeelingElements { get; set; }

        /// <summary>
        /// Sets the Default status of the elements.
        /// true  - Hidden
        /// false - Visible
        /// </summary>
        public bool ElementsDefaultHidden { get; set; }

        public string ExcessiveBCFComponentsMessage { get; set; }

        public int? BuildingID { get; set; }

        public int? BuildingBaseID { get; set; }
    }//End Class BoxCommentLocationModel

    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModelClippingPlane
    {
        public Vector3 Location { get; set; }

        public Vector3 Direction { get; set; }
    }//End Class BoxCommentLocationModelClippingPlane

    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModelColoring
    {
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string AuthoringToolID { get; set; }

        public string IfcGuid { get; set; }

        /// <summary>
        /// The colour is kept as a raw string, and no format is checked here.
        /// </summary>
        public string Color { get; set; }
    }//End Class BoxCommentLocationModelColoring

    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModelComponent
    {
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string AuthoringToolID { get; set; }

        public string IfcGuid { get; set; }

        public string UniqueID { get; set; }
    }//End Class BoxCommentLocationModelComponent
}//End Namespace
