/*
 * Plain data-holder classes, each a set of private fields exposed through get/set properties that
 * only store and return the value, with no validation, conversion or change notification.
 * DrawingInfo nests three DrawingInfoVec3 objects and DrawingMarkup holds a list of
 * MarkupCoordinate objects plus single coordinates; the other classes are flat. Every class is
 * marked ComVisible(false), so none of them is exposed to COM clients. Instances share no state,
 * and no call order is needed. Reference-typed members stay null until assigned, and value-typed
 * ones read as 0 or false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Autodesk.Revit.DB;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    #region DTOs

    /// <summary>
    /// Describes a drawing: string IDs and labels, a mapped flag, three DrawingInfoVec3 members and
    /// an optional elevation and scale. Because the setters only assign, a caller can store null
    /// strings, NaN or negative doubles, and the object keeps them unchanged. Nullable members such
    /// as OriginalElevation and Scale can tell "not supplied" (null) apart from 0. Mapped is a
    /// plain bool, so an object built without setting it reads false rather than unknown.
    /// </summary>
    [ComVisible(false)]
    public  class DrawingInfo
    {
        /// <summary>
        /// Types are written with the global:: prefix, so System.String and the like resolve from
        /// the root namespace even if a nearer type or namespace named System exists.
        /// </summary>
        private global::System.String externalID;
        private global::System.String levelExternalID;
        private global::System.String name;
        private global::System.String drawingNumber;
        private global::System.Boolean mapped;
        /// <summary>
        /// Nullable, so null means no elevation was given, while 0.0 is a real value.
        /// </summary>
        private global::System.Nullable<global::System.Double> originalElevation;
        /// <summary>
        /// DrawingInfoVec3 is a class, so origin, uVec and vVec are references that are null until
        /// set. Callers must check them before reading X, Y or Z.
        /// </summary>
        private DrawingInfoVec3 origin;
        private DrawingInfoVec3 uVec;
        private DrawingInfoVec3 vVec;
        private global::System.String discipline;
        private global::System.String subDiscipline;
        private DrawingTypeEnum type;

        public global::System.String ExternalID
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

        public global::System.String LevelExternalID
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

        public global::System.String Name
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

        public global::System.String DrawingNumber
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

        public global::System.Boolean Mapped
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

        public global::System.Nullable<global::System.Double> OriginalElevation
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

        /// <summary>
        /// The setter stores the caller's reference without copying it. If one DrawingInfoVec3 is
        /// assigned to both Origin and UVec, or changed after assignment, every property holding
        /// that instance shows the change.
        /// </summary>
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

        public global::System.String Discipline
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

        public global::System.String SubDiscipline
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
        /// Declared after the other properties but part of the same DrawingInfo object. Being
        /// nullable, null here means no scale was given, which differs from a scale of 0.
        /// </summary>
        private global::System.Nullable<global::System.Double> scale;

        /// <summary>
        /// Scale is the only DrawingInfo member carrying DataMemberAttribute with IsRequired =
        /// false. The class's other properties have no such attribute.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public global::System.Nullable<global::System.Double> Scale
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
    /// Three doubles with no normalisation or range checks. A freshly constructed instance reads
    /// (0, 0, 0), and a vector such as (3, 4, 0) keeps its length of 5 exactly as given.
    /// </summary>
    [ComVisible(false)]
    public  class DrawingInfoVec3
    {
        private global::System.Double x;
        private global::System.Double y;
        private global::System.Double z;

        public global::System.Double X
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

        public global::System.Double Y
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

        public global::System.Double Z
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
    /// Describes one markup shape: IDs linking it to files and sets, a shape type, a list of
    /// coordinates, and optional styling such as colour, label, font size, line thickness and arrow
    /// size. Most styling values come in pairs, a plain value and a Mapspace value, stored
    /// independently; setting one never updates the other.
    /// </summary>
    [ComVisible(false)]
    public  class DrawingMarkup
    {
        /// <summary>
        /// Nullable IDs: null here means no ID has been assigned, which a caller cannot tell apart
        /// from a real ID if it maps null to 0.
        /// </summary>
        private global::System.Nullable<global::System.Int32> id;
        private global::System.Nullable<global::System.Int32> masterID;
        /// <summary>
        /// The only non-nullable ID in this class, so it always has a value. It reads 0 when never
        /// set, and that is indistinguishable from an explicit 0.
        /// </summary>
        private global::System.Int32 fsFileMasterID;
        private global::System.Nullable<global::System.Int32> fsFileUploadID;
        private global::System.Nullable<global::System.Int32> fsAreaFileRevisionID;
        private global::System.Nullable<global::System.Int32> markupSetID;
        private BuildMarkupShapeTypeEnum shapeType;
        /// <summary>
        /// Held by reference and null until assigned. No empty list is created, so reading
        /// Coordinates.Count or calling Add on a new DrawingMarkup throws NullReferenceException.
        /// </summary>
        private global::System.Collections.Generic.List<MarkupCoordinate> coordinates;
        private global::System.Nullable<global::System.Double> rotation;
        private global::System.String color;
        private global::System.String label;
        private global::System.Nullable<global::System.Double> fontSize;
        private global::System.Nullable<global::System.Double> fontSizeMapspace;
        private MarkupCoordinate labelPosition;
        private MarkupCoordinate labelAttachmentPosition;
        /// <summary>
        /// Unlike fontSize and arrowHeadLength, the line thickness pair are plain doubles. They
        /// cannot express "not supplied" and read 0.0 when never set.
        /// </summary>
        private global::System.Double lineThickness;
        private global::System.Double lineThicknessMapspace;
        private global::System.Nullable<global::System.Double> arrowHeadLength;
        private global::System.Nullable<global::System.Double> arrowHeadLengthMapspace;
        private MarkupCoordinate measurementOffsetVec;
        /// <summary>
        /// Plain bool, so a markup built without setting it reads as unpublished (false).
        /// </summary>
        private global::System.Boolean published;
        /// <summary>
        /// The backing field carries a Value suffix because the property itself is named
        /// pageNumber. C# does not allow a field and a property with the same name in one class.
        /// </summary>
        private global::System.Nullable<global::System.Int32> pageNumberValue;
        private global::System.Nullable<global::System.Int32> stampFileID;

        /// <summary>
        /// ID is one of several DrawingMarkup properties marked DataMemberAttribute with IsRequired
        /// = false. Unmarked properties such as FSFileMasterID, ShapeType and Coordinates carry no
        /// such attribute.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public global::System.Nullable<global::System.Int32> ID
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

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public global::System.Nullable<global::System.Int32> MasterID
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

        public global::System.Int32 FSFileMasterID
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

        public global::System.Nullable<global::System.Int32> FSFileUploadID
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

        public global::System.Nullable<global::System.Int32> FSAreaFileRevisionID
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

        public global::System.Nullable<global::System.Int32> MarkupSetID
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
        /// The getter returns the stored list itself, not a copy. Items a caller adds to or removes
        /// from the returned list change this markup's coordinates directly, and two markups given
        /// the same list share every change.
        /// </summary>
        public global::System.Collections.Generic.List<MarkupCoordinate> Coordinates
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

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public global::System.Nullable<global::System.Double> Rotation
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

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public global::System.String Color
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

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public global::System.String Label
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

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public global::System.Nullable<global::System.Double> FontSize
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

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public global::System.Nullable<global::System.Double> FontSizeMapspace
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
        /// Stored by reference like Coordinates. It is null until set, and the setter keeps the
        /// caller's object rather than a copy.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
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

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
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
        /// No check ties LineThickness to LineThicknessMapspace, so a caller that changes one must
        /// set the other itself if both are to agree.
        /// </summary>
        public global::System.Double LineThickness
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

        public global::System.Double LineThicknessMapspace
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

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public global::System.Nullable<global::System.Double> ArrowHeadLength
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

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public global::System.Nullable<global::System.Double> ArrowHeadLengthMapspace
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

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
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

        public global::System.Boolean Published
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
        /// Lowercase, unlike every other property in this file. Json.NET's default contract
        /// resolver writes it under the key "pageNumber", while the neighbouring properties use
        /// keys such as "StampFileID".
        /// </summary>
        public global::System.Nullable<global::System.Int32> pageNumber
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

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public global::System.Nullable<global::System.Int32> StampFileID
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
    /// Pairs a ViewBuildingModel reference with a string ID. Both start null, and the setter stores
    /// the given object without copying it.
    /// </summary>
    [ComVisible(false)]
    public  class DrawingModelData
    {
        private ViewBuildingModel buildingModel;
        private global::System.String fragmentExternalID;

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

        public global::System.String FragmentExternalID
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
    /// A key/value entry with an optional ExtraObjectID and a description. Nothing checks that Key
    /// is unique or non-null, so a list of these can hold duplicate or null keys.
    /// </summary>
    [ComVisible(false)]
    public  class EnumerationItem
    {
        private global::System.Nullable<global::System.Int32> extraObjectID;
        private global::System.String key;
        /// <summary>
        /// Backs the Value property. Key and Value are separate strings, and setting one never
        /// changes the other.
        /// </summary>
        private global::System.String itemValue;
        private global::System.String description;

        /// <summary>
        /// Nullable, so entries with no extra object hold null rather than 0.
        /// </summary>
        public global::System.Nullable<global::System.Int32> ExtraObjectID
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

        public global::System.String Key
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

        public global::System.String Value
        {
            get
            {
                return this.itemValue;
            }
            set
            {
                this.itemValue = value;
            }
        }

        public global::System.String Description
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
    /// A key/value entry with a severity level and a parent ID. ParentID is a plain int, so an
    /// entry built without setting it reads 0 and cannot express "no parent" as null.
    /// </summary>
    [ComVisible(false)]
    public  class EnumerationItemSafety
    {
        private global::System.String key;
        private global::System.String itemValue;
        /// <summary>
        /// Stored as given with no range check, so any value of SeverityEnum, including an
        /// undefined numeric one, is kept.
        /// </summary>
        private SeverityEnum severityLevel;
        private global::System.Int32 parentID;

        public global::System.String Key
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

        public global::System.String Value
        {
            get
            {
                return this.itemValue;
            }
            set
            {
                this.itemValue = value;
            }
        }

        public SeverityEnum SeverityLevel
        {
            get
            {
                return this.severityLevel;
            }
            set
            {
                this.severityLevel = value;
            }
        }

        public global::System.Int32 ParentID
        {
            get
            {
                return this.parentID;
            }
            set
            {
                this.parentID = value;
            }
        }
    }

    /// <summary>
    /// Holds the selected site, building and model IDs alongside the building and model names and a
    /// conflict message. The IDs are plain ints that read 0 until set, and the names are null until
    /// set. Nothing links an ID to its name, so a caller changing SelectedBuildingID or
    /// SelectedModelID must also set the matching name, or the two will disagree.
    /// </summary>
    [ComVisible(false)]
    public  class ExportSettings
    {
        /// <summary>
        /// SelectedSiteID has no name field beside it, unlike the building and model selections.
        /// </summary>
        private global::System.Int32 selectedSiteID;
        private global::System.Int32 selectedBuildingID;
        private global::System.String selectedBuildingName;
        private global::System.Int32 selectedModelID;
        private global::System.String selectedModelName;
        /// <summary>
        /// Null until set. Because the getter returns the stored value, an empty string and null
        /// stay distinct, and callers testing for a conflict must handle both.
        /// </summary>
        private global::System.String modelConflictMessage;

        public global::System.Int32 SelectedSiteID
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

        public global::System.Int32 SelectedBuildingID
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

        public global::System.String SelectedBuildingName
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

        public global::System.Int32 SelectedModelID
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

        public global::System.String SelectedModelName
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

        public global::System.String ModelConflictMessage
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

    #endregion

}
