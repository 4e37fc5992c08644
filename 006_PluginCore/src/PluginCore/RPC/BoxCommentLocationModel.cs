namespace PluginCore.RPC
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// PririLor comment location params.
    /// </summary>
    [ComVisible(false)]
    public class BoxCommentLocationModel
    {
        /// <summary>
        /// Camera, clipping, coloring and selection state for one comment location; nothing here
        /// checks that the pieces agree with each other.
        /// </summary>
        private ViewLocationState locationState;
        private string guid;
        private PostLocationImage snapshot;
        private string snapshotCachePath;
        /// <summary>
        /// Nullable so a location without an assigned position can be told apart from index zero.
        /// </summary>
        private int? index;
        /// <summary>
        /// The view point, direction and up vector all share the pp type and are null until set.
        /// </summary>
        private pp viewPoint;
        private pp direction;
        private pp upVector;
        /// <summary>
        /// Optional in data-contract deserialization; stays null when the sender omits it.
        /// </summary>
        private double? aspectRatio;
        /// <summary>
        /// Not nullable, so an unset field of view reads as zero, unlike the nullable aspect ratio
        /// and scale.
        /// </summary>
        private double fieldOfView;
        /// <summary>
        /// Nullable, so an absent scale is distinct from a scale of zero.
        /// </summary>
        private double? viewToWorldScale;
        private CameraProjectionTypeEnum cameraProjectionType;
        /// <summary>
        /// Clipping planes, selections, colorings and peeling elements all start null, not empty.
        /// </summary>
        private List<BoxCommentLocationModelClippingPlane> clippingPlanes;
        /// <summary>
        /// Selected and peeling elements share the component type, so the same identifiers can
        /// appear in both lists.
        /// </summary>
        private List<BoxCommentLocationModelComponent> selectedElements;
        private List<BoxCommentLocationModelColoring> colorMappings;
        private List<BoxCommentLocationModelComponent> peelingElements;
        /// <summary>
        /// Defaults to false, so elements are not hidden by default unless the sender sets it.
        /// </summary>
        private bool elementsDefaultHidden;
        private string excessiveBCFComponentsMessage;
        /// <summary>
        /// Kept alongside BuildingBaseID; the two are stored independently and nothing here keeps
        /// them in sync.
        /// </summary>
        private int? buildingID; // legacy
        /// <summary>
        /// Nullable, so a location with no building reference keeps this null.
        /// </summary>
        private int? buildingBaseID;

        /// <summary>
        /// Gets or sets the state of the location.
        /// </summary>
        /// <value>
        /// The state of the location.
        /// </value>
        public ViewLocationState LocationState
        {
            get => this.locationState;
            set => this.locationState = value;
        }

        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        public string Guid
        {
            get => this.guid;
            set => this.guid = value;
        }

        /// <summary>
        /// Gets or sets the snapshot.
        /// </summary>
        /// <value>
        /// The snapshot.
        /// </value>
        public PostLocationImage Snapshot
        {
            get => this.snapshot;
            set => this.snapshot = value;
        }

        /// <summary>
        /// Gets or sets the snapshot cache path.
        /// </summary>
        /// <value>
        /// The snapshot cache path.
        /// </value>
        public string SnapshotCachePath
        {
            get => this.snapshotCachePath;
            set => this.snapshotCachePath = value;
        }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int? Index
        {
            get => this.index;
            set => this.index = value;
        }

        /// <summary>
        /// Gets or sets the view point.
        /// </summary>
        /// <value>
        /// The view point.
        /// </value>
        public pp ViewPoint
        {
            get => this.viewPoint;
            set => this.viewPoint = value;
        }

        /// <summary>
        /// Gets or sets the direction.
        /// </summary>
        /// <value>
        /// The direction.
        /// </value>
        public pp Direction
        {
            get => this.direction;
            set => this.direction = value;
        }

        /// <summary>
        /// Gets or sets up vector.
        /// </summary>
        /// <value>
        /// The up vector.
        /// </value>
        public pp UpVector
        {
            get => this.upVector;
            set => this.upVector = value;
        }

        /// <summary>
        /// Gets or sets the aspect ratio.
        /// </summary>
        /// <value>
        /// The aspect ratio.
        /// </value>
        [DataMember(IsRequired = false)]
        public double? AspectRatio
        {
            get => this.aspectRatio;
            set => this.aspectRatio = value;
        }
        /// <summary>
        /// Gets or sets the field of view.
        /// </summary>
        /// <value>
        /// The field of view.
        /// </value>
        public double FieldOfView
        {
            get => this.fieldOfView;
            set => this.fieldOfView = value;
        }

        /// <summary>
        /// Gets or sets the view to world scale.
        /// </summary>
        /// <value>
        /// The view to world scale.
        /// </value>
        public double? ViewToWorldScale
        {
            get => this.viewToWorldScale;
            set => this.viewToWorldScale = value;
        }

        /// <summary>
        /// Gets or sets the type of the camera projection.
        /// </summary>
        /// <value>
        /// The type of the camera projection.
        /// </value>
        public CameraProjectionTypeEnum CameraProjectionType
        {
            get => this.cameraProjectionType;
            set => this.cameraProjectionType = value;
        }

        /// <summary>
        /// Gets or sets the clipping planes.
        /// </summary>
        /// <value>
        /// The clipping planes.
        /// </value>
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes
        {
            get => this.clippingPlanes;
            set => this.clippingPlanes = value;
        }

        /// <summary>
        /// Gets or sets the selected elements.
        /// </summary>
        /// <value>
        /// The selected elements.
        /// </value>
        public List<BoxCommentLocationModelComponent> SelectedElements
        {
            get => this.selectedElements;
            set => this.selectedElements = value;
        }

        /// <summary>
        /// Gets or sets the color mappings.
        /// </summary>
        /// <value>
        /// The color mappings.
        /// </value>
        public List<BoxCommentLocationModelColoring> ColorMappings
        {
            get => this.colorMappings;
            set => this.colorMappings = value;
        }

        /// <summary>
        /// Gets or sets the peeling elements.
        /// </summary>
        /// <value>
        /// The peeling elements.
        /// </value>
        public List<BoxCommentLocationModelComponent> PeelingElements
        {
            get => this.peelingElements;
            set => this.peelingElements = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [elements default hidden].
        /// </summary>
        /// <value>
        /// <c>true</c> if [elements default hidden]; otherwise, <c>false</c>.
        /// </value>
        public bool ElementsDefaultHidden
        {
            get => this.elementsDefaultHidden;
            set => this.elementsDefaultHidden = value;
        }

        /// <summary>
        /// Gets or sets the excessive bcf components message.
        /// </summary>
        /// <value>
        /// The excessive bcf components message.
        /// </value>
        public string ExcessiveBCFComponentsMessage
        {
            get => this.excessiveBCFComponentsMessage;
            set => this.excessiveBCFComponentsMessage = value;
        }

        /// <summary>
        /// Gets or sets the building calendar item identifier. Legacy value. Use <see cref="BuildingBaseID"/>
        /// </summary>
        /// <value>
        /// The building identifier.
        /// </value>
        public int? BuildingID
        {
            // Reading this gives no fallback to BuildingBaseID; each property returns only its own
            // field.
            get => this.buildingID;
            set => this.buildingID = value;
        }

        /// <summary>
        /// Gets or sets the building base identifier (calendar item or log).
        /// </summary>
        /// <value>
        /// The building base identifier.
        /// </value>
        public int? BuildingBaseID
        {
            get => this.buildingBaseID;
            set => this.buildingBaseID = value;
        }
    }
}
