using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{

    [ComVisible(false)]
    public class BoxCommentLocationModel
    {
        #region DataMembers
        private ViewLocationState locationState;
        private string guid;
        private PostLocationImage snapshot;
        private string snapshotCachePath;
        /// <summary>
        /// Nullable, so "no index" is distinct from index 0.
        /// </summary>
        private System.Nullable<Int32> index;
        private Vector3 viewPoint;
        private Vector3 direction;
        private Vector3 upVector;
        /// <summary>
        /// Optional and nullable. Null means no ratio was supplied, and callers must not treat it
        /// as 0.
        /// </summary>
        private System.Nullable<Double> aspectRatio;
        /// <summary>
        /// Not nullable, unlike AspectRatio and ViewToWorldScale. A missing value reads as 0.0 and
        /// cannot be told apart from a real zero.
        /// </summary>
        private double fieldOfView;
        /// <summary>
        /// Null means no scale was supplied.
        /// </summary>
        private System.Nullable<Double> viewToWorldScale;
        private CameraProjectionTypeEnum cameraProjectionType;
        private List<BoxCommentLocationModelClippingPlane> clippingPlanes;
        private List<BoxCommentLocationModelComponent> selectedElements;
        private List<BoxCommentLocationModelColoring> colorMappings;
        private List<BoxCommentLocationModelComponent> peelingElements;
        /// <summary>
        /// A bool, so an omitted value reads as false.
        /// </summary>
        private bool elementsDefaultHidden;
        private string excessiveBCFComponentsMessage;
        /// <summary>
        /// Both building identifiers are nullable, so either may be absent on its own.
        /// </summary>
        private System.Nullable<Int32> buildingID;
        private System.Nullable<Int32> buildingBaseID;
        #endregion

        #region Properties
        public ViewLocationState LocationState
        {
            get { return this.locationState; }
            set { this.locationState = value; }
        }

        public string Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        public PostLocationImage Snapshot
        {
            get { return this.snapshot; }
            set { this.snapshot = value; }
        }

        public string SnapshotCachePath
        {
            get { return this.snapshotCachePath; }
            set { this.snapshotCachePath = value; }
        }

        public System.Nullable<Int32> Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        public Vector3 ViewPoint
        {
            get { return this.viewPoint; }
            set { this.viewPoint = value; }
        }

        public Vector3 Direction
        {
            get { return this.direction; }
            set { this.direction = value; }
        }

        public Vector3 UpVector
        {
            get { return this.upVector; }
            set { this.upVector = value; }
        }

        /// <summary>
        /// Marked optional in addition to being nullable, so an absent element leaves null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public System.Nullable<Double> AspectRatio
        {
            get { return this.aspectRatio; }
            set { this.aspectRatio = value; }
        }

        public double FieldOfView
        {
            get { return this.fieldOfView; }
            set { this.fieldOfView = value; }
        }

        public System.Nullable<Double> ViewToWorldScale
        {
            get { return this.viewToWorldScale; }
            set { this.viewToWorldScale = value; }
        }

        public CameraProjectionTypeEnum CameraProjectionType
        {
            get { return this.cameraProjectionType; }
            set { this.cameraProjectionType = value; }
        }

        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes
        {
            get { return this.clippingPlanes; }
            set { this.clippingPlanes = value; }
        }

        public List<BoxCommentLocationModelComponent> SelectedElements
        {
            get { return this.selectedElements; }
            set { this.selectedElements = value; }
        }

        public List<BoxCommentLocationModelColoring> ColorMappings
        {
            get { return this.colorMappings; }
            set { this.colorMappings = value; }
        }

        public List<BoxCommentLocationModelComponent> PeelingElements
        {
            get { return this.peelingElements; }
            set { this.peelingElements = value; }
        }

        public bool ElementsDefaultHidden
        {
            get { return this.elementsDefaultHidden; }
            set { this.elementsDefaultHidden = value; }
        }

        public string ExcessiveBCFComponentsMessage
        {
            get { return this.excessiveBCFComponentsMessage; }
            set { this.excessiveBCFComponentsMessage = value; }
        }

        public System.Nullable<Int32> BuildingID
        {
            get { return this.buildingID; }
            set { this.buildingID = value; }
        }

        public System.Nullable<Int32> BuildingBaseID
        {
            get { return this.buildingBaseID; }
            set { this.buildingBaseID = value; }
        }
        #endregion
    }

    [ComVisible(false)]
    public class BoxCommentLocationModelClippingPlane
    {
        #region DataMembers
        private Vector3 location;
        private Vector3 direction;
        #endregion

        #region Properties
        public Vector3 Location
        {
            get { return this.location; }
            set { this.location = value; }
        }

        public Vector3 Direction
        {
            get { return this.direction; }
            set { this.direction = value; }
        }
        #endregion
    }

    [ComVisible(false)]
    public class BoxCommentLocationModelColoring
    {
        #region DataMembers
        private string authoringToolID;
        private string ifcGuid;
        private string color;
        #endregion

        #region Properties
        /// <summary>
        /// Optional. An element may be identified by IfcGuid alone, so this can be null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string AuthoringToolID
        {
            get { return this.authoringToolID; }
            set { this.authoringToolID = value; }
        }

        public string IfcGuid
        {
            get { return this.ifcGuid; }
            set { this.ifcGuid = value; }
        }

        public string Color
        {
            get { return this.color; }
            set { this.color = value; }
        }
        #endregion
    }

    [ComVisible(false)]
    public class BoxCommentLocationModelComponent
    {
        #region DataMembers
        private string authoringToolID;
        private string ifcGuid;
        private string uniqueID;
        #endregion

        #region Properties
        /// <summary>
        /// Optional, so it stays null when the payload omits it.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string AuthoringToolID
        {
            get { return this.authoringToolID; }
            set { this.authoringToolID = value; }
        }

        public string IfcGuid
        {
            get { return this.ifcGuid; }
            set { this.ifcGuid = value; }
        }

        public string UniqueID
        {
            get { return this.uniqueID; }
            set { this.uniqueID = value; }
        }
        #endregion
    }
}
