using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// This class houses information about a user's snapshot (PostLocationImage), plugin state (ViewLocationState), camera information (ViewPoint, Direction, UpVector)
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModel
    {
        /// <summary>
        /// Camera and ViewProjection Settings to correctly display the 3D and Plan Views
        /// </summary>
        private ViewLocationState locationState;
        /// <summary>
        /// Gets or sets either Camera and ViewProjection Settings to correctly display the 3D and Plan Views
        /// </summary>
        public ViewLocationState LocationState { get { return locationState; } set { locationState = value; } }

        /// <summary>
        /// A unique identifier for each BoxCommentLocationModel
        /// </summary>
        private string guid;
        /// <summary>
        /// Gets or sets either A unique identifier for each BoxCommentLocationModel
        /// </summary>
        public string Guid { get { return guid; } set { guid = value; } }

        /// <summary>
        /// The image date that is in PNG form (this is a copy of Revit's PNG output with the same settings)
        /// </summary>
        private PostLocationImage snapshot;
        /// <summary>
        /// Gets or sets either The image date that is in PNG form (this is a copy of Revit's PNG output with the same settings)
        /// </summary>
        public PostLocationImage Snapshot { get { return snapshot; } set { snapshot = value; } }

        /// <summary>
        /// A cache file path to a PNG image
        /// </summary>
        private string snapshotCachePath;
        /// <summary>
        /// Gets or sets either A cache file path to a PNG image
        /// </summary>
        public string SnapshotCachePath { get { return snapshotCachePath; } set { snapshotCachePath = value; } }

        /// <summary>
        /// An optional index for the snapshot
        /// </summary>
        private int? index;
        /// <summary>
        /// Gets or sets either An optional index for the snapshot
        /// </summary>
        public int? Index { get { return index; } set { index = value; } }

        /// <summary>
        /// The X,Y,Z coordinates of the Revit camera
        /// </summary>
        private Vector3D viewPoint;
        /// <summary>
        /// Gets or sets either The X,Y,Z coordinates of the camera
        /// </summary>
        public Vector3D ViewPoint { get { return viewPoint; } set { viewPoint = value; } }

        /// <summary>
        /// The X,Y,Z rotational coordinates of the Revit camera
        /// </summary>
        private Vector3D direction;
        /// <summary>
        /// Gets or sets either The X,Y,Z rotational coordinates of the camera
        /// </summary>
        public Vector3D Direction { get { return direction; } set { direction = value; } }

        /// <summary>
        /// The UpVector of compare the camera to (useful for knowing which way is up)
        /// </summary>
        private Vector3D upVector;
        /// <summary>
        /// Gets or sets either The UpVector of compare the camera to (useful for knowing which way is up)
        /// </summary>
        public Vector3D UpVector { get { return upVector; } set { upVector = value; } }

        /// <summary>
        /// The ratio of width to height (optional since Revit 2017)
        /// </summary>
        private double? aspectRatio;
        /// <summary>
        /// Gets or sets either The ratio of width to height (optional since Revit 2017)
        /// </summary>
        [DataMember(IsRequired = false)]
        public double? AspectRatio { get { return aspectRatio; } set { aspectRatio = value; } }

        /// <summary>
        /// The viewable area to the eye (larger values = sees more things)
        /// </summary>
        private double fieldOfView;
        /// <summary>
        /// Gets or sets either The viewable area to the eye (larger values = sees more things)
        /// </summary>
        public double FieldOfView { get { return fieldOfView; } set { fieldOfView = value; } }

        /// <summary>
        /// The "zoom factor" (larger values = zoomed in)
        /// </summary>
        private double? viewToWorldScale;
        /// <summary>
        /// Gets or sets either The "zoom factor" (larger values = zoomed in)
        /// </summary>
        public double? ViewToWorldScale { get { return viewToWorldScale; } set { viewToWorldScale = value; } }

        /// <summary>
        /// Orthogonal ojbects are always the same size, while perspective objects have the appearance of depth
        /// </summary>
        private CameraProjectionTypeEnum cameraProjectionType;
        /// <summary>
        /// Gets or sets either Orthogonal ojbects are always the same size, while perspective objects have the appearance of depth
        /// </summary>
        public CameraProjectionTypeEnum CameraProjectionType { get { return cameraProjectionType; } set { cameraProjectionType = value; } }

        /// <summary>
        /// Clipping planes that defile a certain region in the model
        /// </summary>
        private List<BoxCommentLocationModelClippingPlane> clippingPlanes;
        /// <summary>
        /// Gets or sets either Clipping planes that defile a certain region in the model
        /// </summary>
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get { return clippingPlanes; } set { clippingPlanes = value; } }

        /// <summary>
        /// Components selected in the 3D or Plan View
        /// </summary>
        private List<BoxCommentLocationModelComponent> selectedElements;
        /// <summary>
        /// Gets or sets either Components selected in the 3D or Plan View
        /// </summary>
        public List<BoxCommentLocationModelComponent> SelectedElements { get { return selectedElements; } set { selectedElements = value; } }

        /// <summary>
        /// Color mappings applied to components
        /// </summary>
        private List<BoxCommentLocationModelColoring> colorMappings;
        /// <summary>
        /// Gets or sets either Color mappings applied to components
        /// </summary>
        public List<BoxCommentLocationModelColoring> ColorMappings { get { return colorMappings; } set { colorMappings = value; } }

        /// <summary>
        /// Components that should be made visiable in the model (all other components will be made invisible)
        /// </summary>
        private List<BoxCommentLocationModelComponent> peelingElements;
        /// <summary>
        /// Gets or sets either Components that should be made visiable in the model (all other components will be made invisible)
        /// </summary>
        public List<BoxCommentLocationModelComponent> PeelingElements { get { return peelingElements; } set { peelingElements = value; } }

        /// <summary>
        /// Makes all components hidden (including the ones returned by PririLorComment Function: GetUndefinedElementIdenfiers) by deafult
        /// </summary>
        private bool elementsDefaultHidden;
        /// <summary>
        /// Gets or sets either Makes all components hidden (including the ones returned by PririLorComment Function: GetUndefinedElementIdenfiers) by deafult
        /// </summary>
        public bool ElementsDefaultHidden 
        { 
            // Starts as false on a new instance. Nothing here ties this flag to PeelingElements.
            // The two are stored separately, so a caller can set either one without the other
            // being checked or adjusted.
            get { return elementsDefaultHidden; }
            // Stores the flag as given. Nothing here recalculates SelectedElements,
            // PeelingElements or ColorMappings when the flag changes.
            set { elementsDefaultHidden = value; }
        }

        /// <summary>
        /// A custom message to veiw in the BCF-Viewer for excessive components not in Revit scope related to this model
        /// </summary>
       private string excessiveBCFComponentsMessage;
        /// <summary>
        /// Gets or sets either A custom message to veiw in the BCF-Viewer for excessive components not in Revit scope related to this model
        /// </summary>
        public string ExcessiveBCFComponentsMessage 
        {
            // Returns the stored text unchanged, with no default. It stays null until a caller
            // assigns it, so code that displays the message must handle null as well as an empty
            // string.
            get { return excessiveBCFComponentsMessage; }
            // Any string, including null or an empty one, is kept as given. No length or content
            // check is made.
            set { excessiveBCFComponentsMessage = value; }
        }

        /// <summary>
        /// The ID for the building the snapshot is associated with
        /// </summary>
        private int? buildingID;
        /// <summary>
        /// Gets or sets either The ID for the building the snapshot is associated with
        /// </summary>
        public int? BuildingID 
        {
            // A nullable int lets "no building" (null) be told apart from a building ID of 0. A
            // new instance starts as null, so readers must test HasValue before using the value.
            get { return buildingID; }
            // Stores the value without comparing it to BuildingBaseID. The two IDs may be equal,
            // differ, or have only one of them set.
            set { buildingID = value; }
        }

        /// <summary>
        /// The ID for the base building the snapshot is associated with (the model being open in the 3d/plan view window)
        /// </summary>
        private int? buildingBaseID;
        /// <summary>
        /// Gets or sets either The ID for the base building the snapshot is associated with (the model being open in the 3d/plan view window)
        /// </summary>
        public int? BuildingBaseID 
        {
            // Also null until assigned and never derived from BuildingID. A snapshot can carry a
            // BuildingID while this stays null, so code that needs the base model must check for
            // that separately.
            get { return buildingBaseID; }
            // Kept as given, with no range check. Negative or zero IDs are stored just as other
            // values are.
            set { buildingBaseID = value; }
        }
    }

    /// <summary>
    /// A 3D/Plan view camera clipping plane (objects will be 'cut' by this plane when rendered)
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModelClippingPlane
    {
        /// <summary>
        /// The 3D (X,Y,Z) vector point where the clipping plane is drawn
        /// </summary>
        private Vector3D location;
        /// <summary>
        /// Gets or sets either The 3D (X,Y,Z) vector point where the clipping plane is drawn
        /// </summary>
        public Vector3D Location { get { return location; } set { location = value; } }

        /// <summary>
        /// The 3D direction that the clipping plane moves towards
        /// </summary>
        private Vector3D direction;
        /// <summary>
        /// Gets or sets either The 3D direction that the clipping plane moves towards
        /// </summary>
        public Vector3D Direction { get { return direction; } set { direction = value; } }
    }

}
