/*
 * Plain data holders, each built from private backing fields behind public get/set properties,
 * with no logic, validation or defaults of their own. BoxCommentLocationModel gathers one camera
 * view (point, direction, up vector, field of view, projection type) together with lists of
 * clipping planes, element references and colour entries. Those lists reuse the small classes
 * further down. BoxCommentNotifiedUser stands apart as a user record. Every class is marked
 * ComVisible(false), which hides it from COM clients of the assembly, and nothing here requires
 * properties to be set in any order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// The string and List members start as null, the four lists included. Code that reads a model
    /// it did not build must check each of them for null rather than expect an empty collection.
    /// </summary>
    [ComVisible(false)]
    public class BoxCommentLocationModel
    {
        ViewLocationState LocationStatevar;
        public ViewLocationState LocationState { get { return LocationStatevar; } set { LocationStatevar = value; } }
        string Guidvar;
        public string Guid { get { return Guidvar; } set { Guidvar = value; } }

        PostLocationImage Snapshotvar;
        public PostLocationImage Snapshot { get { return Snapshotvar; } set { Snapshotvar = value; } }

        string SnapshotCachePathvar;
        public string SnapshotCachePath { get { return SnapshotCachePathvar; } set { SnapshotCachePathvar = value; } }
        /// <summary>
        /// Nullable, so a missing index stays null and is not confused with a real index of 0.
        /// </summary>
        int? Indexvar;
        public int? Index { get { return Indexvar; } set { Indexvar = value; } }
        Vector3D ViewPointvar;
        public Vector3D ViewPoint { get { return ViewPointvar; } set { ViewPointvar = value; } }
        Vector3D Directionvar;
        public Vector3D Direction { get { return Directionvar; } set { Directionvar = value; } }
        Vector3D UpVectorvar;
        public Vector3D UpVector { get { return UpVectorvar; } set { UpVectorvar = value; } }
        /// <summary>
        /// AspectRatio and ViewToWorldScale are nullable, but FieldOfView is a plain double that
        /// reads 0 when never assigned, so an unset field of view cannot be told apart from 0.
        /// </summary>
        double? AspectRatiovar;
        /// <summary>
        /// IsRequired = false declares that a serialized form may leave this value out. The other
        /// members of this class carry no DataMember attribute.
        /// </summary>
        [DataMember(IsRequired = false)]
        public double? AspectRatio { get { return AspectRatiovar; } set { AspectRatiovar = value; } }
        double FieldOfViewvar;
        public double FieldOfView { get { return FieldOfViewvar; } set { FieldOfViewvar = value; } }
        double? ViewToWorldScalevar;
        public double? ViewToWorldScale { get { return ViewToWorldScalevar; } set { ViewToWorldScalevar = value; } }
        CameraProjectionTypeEnum CameraProjectionTypevar;
        public CameraProjectionTypeEnum CameraProjectionType { get { return CameraProjectionTypevar; } set { CameraProjectionTypevar = value; } }
        List<BoxCommentLocationModelClippingPlane> ClippingPlanesvar;
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get { return ClippingPlanesvar; } set { ClippingPlanesvar = value; } }
        /// <summary>
        /// SelectedElements and PeelingElements share the component type, so the same identifier
        /// trio (AuthoringToolID, IfcGuid, UniqueID) describes elements in both. The only thing
        /// that separates the two roles is which list holds the element.
        /// </summary>
        List<BoxCommentLocationModelComponent> SelectedElementsvar;
        public List<BoxCommentLocationModelComponent> SelectedElements { get { return SelectedElementsvar; } set { SelectedElementsvar = value; } }
        List<BoxCommentLocationModelColoring> ColorMappingsvar;
        public List<BoxCommentLocationModelColoring> ColorMappings { get { return ColorMappingsvar; } set { ColorMappingsvar = value; } }
        List<BoxCommentLocationModelComponent> PeelingElementsvar;
        public List<BoxCommentLocationModelComponent> PeelingElements { get { return PeelingElementsvar; } set { PeelingElementsvar = value; } }
        /// <summary>
        /// Defaults to false when unset. It is one flag for the whole view, separate from the
        /// per-element lists above.
        /// </summary>
        bool ElementsDefaultHiddenvar;
        public bool ElementsDefaultHidden { get { return ElementsDefaultHiddenvar; } set { ElementsDefaultHiddenvar = value; } }
        string ExcessiveBCFComponentsMessagevar;
        public string ExcessiveBCFComponentsMessage { get { return ExcessiveBCFComponentsMessagevar; } set { ExcessiveBCFComponentsMessagevar = value; } }
        /// <summary>
        /// Both building identifiers are nullable, so either one may be absent regardless of the
        /// other.
        /// </summary>
        int? BuildingIDvar;
        public int? BuildingID { get { return BuildingIDvar; } set { BuildingIDvar = value; } }
        int? BuildingBaseIDvar;
        public int? BuildingBaseID { get { return BuildingBaseIDvar; } set { BuildingBaseIDvar = value; } }
    }

    /// <summary>
    /// A plane given as a point (Location) and a direction vector. Nothing here normalises or
    /// checks Direction.
    /// </summary>
    [ComVisible(false)]
    public class BoxCommentLocationModelClippingPlane
    {
        Vector3D Locationvar;
        public Vector3D Location { get { return Locationvar; } set { Locationvar = value; } }
        Vector3D Directionvar;
        public Vector3D Direction { get { return Directionvar; } set { Directionvar = value; } }
    }

    /// <summary>
    /// Ties a colour string to one element, using the same AuthoringToolID and IfcGuid fields as
    /// the component class. Color is not parsed or checked here, so any string is accepted.
    /// </summary>
    [ComVisible(false)]
    public class BoxCommentLocationModelColoring
    {
        string AuthoringToolIDvar;
        [DataMember(IsRequired = false)]
        public string AuthoringToolID { get { return AuthoringToolIDvar; } set { AuthoringToolIDvar = value; } }
        string IfcGuidvar;
        public string IfcGuid { get { return IfcGuidvar; } set { IfcGuidvar = value; } }
        string Colorvar;
        public string Color { get { return Colorvar; } set { Colorvar = value; } }
    }

    /// <summary>
    /// AuthoringToolID is the only member here declared optional for serialization. IfcGuid and
    /// UniqueID carry no such attribute.
    /// </summary>
    [ComVisible(false)]
    public class BoxCommentLocationModelComponent
    {
        string AuthoringToolIDvar;
        [DataMember(IsRequired = false)]
        public string AuthoringToolID{ get { return AuthoringToolIDvar; } set { AuthoringToolIDvar = value; } }
        string IfcGuidvar;
        public string IfcGuid { get { return IfcGuidvar; } set { IfcGuidvar = value; } }
        string UniqueIDvar;
        public string UniqueID { get { return UniqueIDvar; } set { UniqueIDvar = value; } }
    }

    /// <summary>
    /// SiteUserID is a non-nullable int, so a user whose ID was never set reads 0. The string
    /// fields stay null until assigned.
    /// </summary>
    [ComVisible(false)]
    public class BoxCommentNotifiedUser
    {
        int SiteUserIDvar;
        public int SiteUserID { get { return SiteUserIDvar; } set { SiteUserIDvar = value; } }
        string Namevar;
        public string Name { get { return Namevar; } set { Namevar = value; } }
        string Companyvar;
        public string Company { get { return Companyvar; } set { Companyvar = value; } }
        string Emailvar;
        public string Email { get { return Emailvar; } set { Emailvar = value; } }
    }
}
