/*
 * Plain data carriers for the RPC layer: a drawing's identity, placement values and
 * classification; a markup shape on a file; a building model paired with a fragment ID; a
 * key/value enumeration entry; and the site, building and model chosen for an export. Each class
 * keeps private fields behind get/set properties with no validation, defaults or logic, so a value
 * reads back exactly as assigned, and unassigned fields keep the language defaults (null, 0,
 * false). Nested objects such as DrawingInfoVec3, MarkupCoordinate and the coordinate list are
 * held by reference, so holders that share one instance see each other's changes.
 */
using System;
using System.Collections.Generic;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps the type out of COM exposure even when the assembly as a whole is
    /// COM-visible; every class here carries it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DrawingInfo
    {
        /// <summary>
        /// Nothing here checks that the external IDs are present, non-empty or unique, so callers
        /// that key lookups on them must handle null themselves.
        /// </summary>
        private string externalID;
        private string levelExternalID;
        private string name;
        private string drawingNumber;
        /// <summary>
        /// Reads false until set, so an instance that was never assigned looks the same as one
        /// explicitly marked unmapped.
        /// </summary>
        private bool mapped;
        /// <summary>
        /// Nullable so that "no elevation known" (null) stays distinct from a real elevation of
        /// 0.0.
        /// </summary>
        private double? originalElevation;
        /// <summary>
        /// The three vector fields are null until assigned, so reading Origin.X on a fresh instance
        /// throws; the setters store the caller's object, not a copy.
        /// </summary>
        private DrawingInfoVec3 origin;
        private DrawingInfoVec3 uVec;
        private DrawingInfoVec3 vVec;
        private string discipline;
        private string subDiscipline;
        /// <summary>
        /// An unset enum field holds the underlying value 0, whatever member (if any) that number
        /// maps to.
        /// </summary>
        private DrawingTypeEnum type;
        /// <summary>
        /// Nullable, so a missing scale reads as null rather than 0, which would be a meaningless
        /// multiplier.
        /// </summary>
        private double? scale;

        public string ExternalID
        {
            get
            {
                return this.externalID;
            }
            set
            {
                this.externalID = value;
            }
        }

        public string LevelExternalID
        {
            get
            {
                return this.levelExternalID;
            }
            set
            {
                this.levelExternalID = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string DrawingNumber
        {
            get
            {
                return this.drawingNumber;
            }
            set
            {
                this.drawingNumber = value;
            }
        }

        public bool Mapped
        {
            get
            {
                return this.mapped;
            }
            set
            {
                this.mapped = value;
            }
        }

        public double? OriginalElevation
        {
            get
            {
                return this.originalElevation;
            }
            set
            {
                this.originalElevation = value;
            }
        }

        public DrawingInfoVec3 Origin
        {
            get
            {
                return this.origin;
            }
            set
            {
                this.origin = value;
            }
        }

        public DrawingInfoVec3 UVec
        {
            get
            {
                return this.uVec;
            }
            set
            {
                this.uVec = value;
            }
        }

        public DrawingInfoVec3 VVec
        {
            get
            {
                return this.vVec;
            }
            set
            {
                this.vVec = value;
            }
        }

        public string Discipline
        {
            get
            {
                return this.discipline;
            }
            set
            {
                this.discipline = value;
            }
        }

        public string SubDiscipline
        {
            get
            {
                return this.subDiscipline;
            }
            set
            {
                this.subDiscipline = value;
            }
        }

        public DrawingTypeEnum Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// IsRequired = false tells a data-contract deserializer not to fail when the member is
        /// absent; Scale then stays null. Scale is the only member of DrawingInfo with this
        /// attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<double> Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                this.scale = value;
            }
        }
    }

    /// <summary>
    /// Three mutable doubles defaulting to (0, 0, 0). Because it is a class, assigning one instance
    /// to two DrawingInfo properties makes them share it, and editing X through one changes both.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DrawingInfoVec3
    {
        private double x;
        private double y;
        private double z;

        public double X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }

        public double Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }

        public double Z
        {
            get
            {
                return this.z;
            }
            set
            {
                this.z = value;
            }
        }
    }

    /// <summary>
    /// Describes one markup shape: which file and set it belongs to, its geometry, text and
    /// styling, and flags such as Published. Several size values come in pairs, a plain one and a
    /// "Mapspace" one, and the class keeps both without converting between them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DrawingMarkup
    {

        /// <summary>
        /// id and masterID are nullable, so null means no value.
        /// </summary>
        private int? id;

        private int? masterID;

        /// <summary>
        /// Unlike the neighbouring IDs this is a plain int, so a markup never given a file master
        /// ID reads 0, and 0 cannot be told apart from unset.
        /// </summary>
        private int fsFileMasterID;

        private int? fsFileUploadID;

        private int? fsAreaFileRevisionID;

        private int? markupSetID;

        private BuildMarkupShapeTypeEnum shapeType;

        /// <summary>
        /// Null until assigned. The setter keeps the caller's list itself, so later additions or
        /// removals on that list show up here.
        /// </summary>
        private List<MarkupCoordinate> coordinates;

        /// <summary>
        /// Nullable: null means no rotation was supplied, as distinct from an explicit 0.
        /// </summary>
        private double? rotation;

        private string color;

        private string label;

        private double? fontSize;

        private double? fontSizeMapspace;

        /// <summary>
        /// The label position, label attachment position and measurement offset fields are separate
        /// MarkupCoordinate references and can each be null independently of Coordinates.
        /// </summary>
        private MarkupCoordinate labelPosition;

        private MarkupCoordinate labelAttachmentPosition;

        /// <summary>
        /// Both line thickness values are non-nullable and read 0.0 when never set, while the arrow
        /// head lengths are nullable and read null; code that draws lines should treat 0 as
        /// possibly unset.
        /// </summary>
        private double lineThickness;

        private double lineThicknessMapspace;

        private double? arrowHeadLength;

        private double? arrowHeadLengthMapspace;

        private MarkupCoordinate measurementOffsetVec;

        /// <summary>
        /// Defaults to false, so a markup built without setting it is unpublished.
        /// </summary>
        private bool published;

        /// <summary>
        /// Backing field for the lower-case public property pageNumber; the field name differs only
        /// so it does not clash with that property.
        /// </summary>
        private int? pageNumberValue;

        private int? stampFileID;

        /// <summary>
        /// As with Scale, IsRequired = false lets a deserializer accept input that lacks this
        /// member and leave it null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<int> ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<int> MasterID
        {
            get
            {
                return this.masterID;
            }
            set
            {
                this.masterID = value;
            }
        }

        /// <summary>
        /// No serialization attribute here and no nullable type, so this value always has a number
        /// (0 by default).
        /// </summary>
        public int FSFileMasterID
        {
            get
            {
                return this.fsFileMasterID;
            }
            set
            {
                this.fsFileMasterID = value;
            }
        }

        public System.Nullable<int> FSFileUploadID
        {
            get
            {
                return this.fsFileUploadID;
            }
            set
            {
                this.fsFileUploadID = value;
            }
        }

        public System.Nullable<int> FSAreaFileRevisionID
        {
            get
            {
                return this.fsAreaFileRevisionID;
            }
            set
            {
                this.fsAreaFileRevisionID = value;
            }
        }

        public System.Nullable<int> MarkupSetID
        {
            get
            {
                return this.markupSetID;
            }
            set
            {
                this.markupSetID = value;
            }
        }

        public BuildMarkupShapeTypeEnum ShapeType
        {
            get
            {
                return this.shapeType;
            }
            set
            {
                this.shapeType = value;
            }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so callers that modify it change this markup
        /// directly.
        /// </summary>
        public List<MarkupCoordinate> Coordinates
        {
            get
            {
                return this.coordinates;
            }
            set
            {
                this.coordinates = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<double> Rotation
        {
            get
            {
                return this.rotation;
            }
            set
            {
                this.rotation = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string Label
        {
            get
            {
                return this.label;
            }
            set
            {
                this.label = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<double> FontSize
        {
            get
            {
                return this.fontSize;
            }
            set
            {
                this.fontSize = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<double> FontSizeMapspace
        {
            get
            {
                return this.fontSizeMapspace;
            }
            set
            {
                this.fontSizeMapspace = value;
            }
        }

        /// <summary>
        /// Optional, like the other attributed members; absent input leaves the coordinate null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public MarkupCoordinate LabelPosition
        {
            get
            {
                return this.labelPosition;
            }
            set
            {
                this.labelPosition = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public MarkupCoordinate LabelAttachmentPosition
        {
            get
            {
                return this.labelAttachmentPosition;
            }
            set
            {
                this.labelAttachmentPosition = value;
            }
        }

        /// <summary>
        /// Styling values in this class are not range-checked, so negative or zero thickness passes
        /// through unchanged.
        /// </summary>
        public double LineThickness
        {
            get
            {
                return this.lineThickness;
            }
            set
            {
                this.lineThickness = value;
            }
        }

        public double LineThicknessMapspace
        {
            get
            {
                return this.lineThicknessMapspace;
            }
            set
            {
                this.lineThicknessMapspace = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<double> ArrowHeadLength
        {
            get
            {
                return this.arrowHeadLength;
            }
            set
            {
                this.arrowHeadLength = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<double> ArrowHeadLengthMapspace
        {
            get
            {
                return this.arrowHeadLengthMapspace;
            }
            set
            {
                this.arrowHeadLengthMapspace = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public MarkupCoordinate MeasurementOffsetVec
        {
            get
            {
                return this.measurementOffsetVec;
            }
            set
            {
                this.measurementOffsetVec = value;
            }
        }

        public bool Published
        {
            get
            {
                return this.published;
            }
            set
            {
                this.published = value;
            }
        }

        /// <summary>
        /// The lower-case name is part of the public surface, so renaming it changes what callers
        /// and any name-based serializer see.
        /// </summary>
        public System.Nullable<int> pageNumber
        {
            get
            {
                return this.pageNumberValue;
            }
            set
            {
                this.pageNumberValue = value;
            }
        }

        /// <summary>
        /// Nullable ID marked optional; null means no stamp file is associated.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<int> StampFileID
        {
            get
            {
                return this.stampFileID;
            }
            set
            {
                this.stampFileID = value;
            }
        }
    }

    /// <summary>
    /// Pairs a building model object with a fragment external ID. Neither is checked, and both are
    /// null until assigned.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DrawingModelData
    {

        private ViewBuildingModel buildingModel;

        private string fragmentExternalID;

        /// <summary>
        /// Holds the caller's ViewBuildingModel reference, so changes made to that object elsewhere
        /// are visible through this property.
        /// </summary>
        public ViewBuildingModel BuildingModel
        {
            get
            {
                return this.buildingModel;
            }
            set
            {
                this.buildingModel = value;
            }
        }

        public string FragmentExternalID
        {
            get
            {
                return this.fragmentExternalID;
            }
            set
            {
                this.fragmentExternalID = value;
            }
        }
    }

    /// <summary>
    /// One entry of an enumeration list: a key, its value and a description, plus an optional extra
    /// object ID. The class does nothing to enforce unique keys.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class EnumerationItem
    {

        /// <summary>
        /// Nullable, so entries without an extra object read null rather than 0.
        /// </summary>
        private int? extraObjectID;

        private string key;

        /// <summary>
        /// This field shares its name with the setter's implicit value parameter, so the setter
        /// below must write this.value to reach the field; dropping "this." would assign the
        /// parameter to itself and leave the field unchanged.
        /// </summary>
        private string value;

        private string description;

        public int? ExtraObjectID
        {
            get
            {
                return this.extraObjectID;
            }
            set
            {
                this.extraObjectID = value;
            }
        }

        public string Key
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }

        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // Here "this.value" is the field and the bare "value" is the incoming argument.
                this.value = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }
    }

    /// <summary>
    /// Records the choices made for an export: site, building and model by numeric ID, with
    /// building and model display names and a conflict message kept beside them. The IDs and names
    /// are stored separately, so nothing keeps a name in step with its ID.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ExportSettings
    {

        /// <summary>
        /// The selected IDs are plain ints that read 0 until set, so 0 is also what a
        /// never-selected site, building or model looks like.
        /// </summary>
        private int selectedSiteID;

        private int selectedBuildingID;

        private string selectedBuildingName;

        private int selectedModelID;

        private string selectedModelName;

        /// <summary>
        /// Null until something assigns it; code that shows the message should test for null or
        /// empty before treating it as a conflict.
        /// </summary>
        private string modelConflictMessage;

        public int SelectedSiteID
        {
            get
            {
                return this.selectedSiteID;
            }
            set
            {
                this.selectedSiteID = value;
            }
        }

        public int SelectedBuildingID
        {
            get
            {
                return this.selectedBuildingID;
            }
            set
            {
                this.selectedBuildingID = value;
            }
        }

        public string SelectedBuildingName
        {
            get
            {
                return this.selectedBuildingName;
            }
            set
            {
                this.selectedBuildingName = value;
            }
        }

        /// <summary>
        /// Setting SelectedModelID does not update SelectedModelName; callers must assign both to
        /// keep them consistent.
        /// </summary>
        public int SelectedModelID
        {
            get
            {
                return this.selectedModelID;
            }
            set
            {
                this.selectedModelID = value;
            }
        }

        public string SelectedModelName
        {
            get
            {
                return this.selectedModelName;
            }
            set
            {
                this.selectedModelName = value;
            }
        }

        public string ModelConflictMessage
        {
            get
            {
                return this.modelConflictMessage;
            }
            set
            {
                this.modelConflictMessage = value;
            }
        }
    }
}
