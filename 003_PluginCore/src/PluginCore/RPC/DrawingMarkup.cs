/*
 * Describes one markup shape as plain get/set properties with no logic. It holds optional
 * identifiers, a shape type, a list of coordinates, styling values, label positions, a measurement
 * offset vector, a published flag, a page number and a stamp file ID. Font size, line thickness
 * and arrowhead length each come in two forms, a plain value and a Mapspace value. The class
 * checks nothing, so every rule about which fields must be filled rests on the code that builds or
 * reads it.
 */
using System.Collections.Generic;

using System.Web;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DrawingMarkup
    {
        /// <summary>
        /// Nullable, like most ID fields here, so a missing identifier is null rather than 0.
        /// </summary>
        private int? mID;
        private int? mMasterID;
        /// <summary>
        /// A plain int, so it always has a value and reads 0 when never set.
        /// </summary>
        private int mFSFileMasterID;
        private int? mFSFileUploadID;
        private int? mFSAreaFileRevisionID;
        private int? mMarkupSetID;
        private BuildMarkupShapeTypeEnum mShapeType;
        /// <summary>
        /// Null until a list is assigned, because the class never creates one. The setter keeps the
        /// caller's list reference, so later changes to that list show through Coordinates.
        /// </summary>
        private List<MarkupCoordinate> mCoordinates;
        private double? mRotation;
        private string mColor;
        private string mLabel;
        private double? mFontSize;
        private double? mFontSizeMapspace;
        private MarkupCoordinate mLabelPosition;
        private MarkupCoordinate mLabelAttachmentPosition;
        /// <summary>
        /// Both line thickness values are non-nullable and default to 0, while the font size and
        /// arrowhead length pairs can be null.
        /// </summary>
        private double mLineThickness;
        private double mLineThicknessMapspace;
        private double? mArrowHeadLength;
        private double? mArrowHeadLengthMapspace;
        private MarkupCoordinate mMeasurementOffsetVec;
        /// <summary>
        /// Defaults to false when not set.
        /// </summary>
        private bool mPublished;
        private int? mpageNumber;        
        private int? mStampFileID;

        /// <summary>
        /// Marks ID as not required. Other nullable members, such as FSFileUploadID and pageNumber,
        /// carry no such attribute.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? ID { get { return mID; } set { mID = value; } }
        [DataMember(IsRequired = false)]
        public int? MasterID { get { return mMasterID; } set { mMasterID = value; } }
        public int FSFileMasterID { get { return mFSFileMasterID; } set { mFSFileMasterID = value; } }
        public int? FSFileUploadID { get { return mFSFileUploadID; } set { mFSFileUploadID = value; } }
        public int? FSAreaFileRevisionID { get { return mFSAreaFileRevisionID; } set { mFSAreaFileRevisionID = value; } }
        public int? MarkupSetID { get { return mMarkupSetID; } set { mMarkupSetID = value; } }
        /// <summary>
        /// Holds the enum's zero value when no shape type is set.
        /// </summary>
        public BuildMarkupShapeTypeEnum ShapeType { get { return mShapeType; } set { mShapeType = value; } }
        public List<MarkupCoordinate> Coordinates { get { return mCoordinates; } set { mCoordinates = value; } }
        [DataMember(IsRequired = false)]
        public double? Rotation { get { return mRotation; } set { mRotation = value; } }
        [DataMember(IsRequired = false)]
        public string Color { get { return mColor; } set { mColor = value; } }
        [DataMember(IsRequired = false)]
        public string Label { get { return mLabel; } set { mLabel = value; } }
        [DataMember(IsRequired = false)]
        public double? FontSize { get { return mFontSize; } set { mFontSize = value; } }
        [DataMember(IsRequired = false)]
        public double? FontSizeMapspace { get { return mFontSizeMapspace; } set { mFontSizeMapspace = value; } }
        [DataMember(IsRequired = false)]
        public MarkupCoordinate LabelPosition { get { return mLabelPosition; } set { mLabelPosition = value; } }
        [DataMember(IsRequired = false)]
        public MarkupCoordinate LabelAttachmentPosition { get { return mLabelAttachmentPosition; } set { mLabelAttachmentPosition = value; } }
        public double LineThickness { get { return mLineThickness; } set { mLineThickness = value; } }
        public double LineThicknessMapspace { get { return mLineThicknessMapspace; } set { mLineThicknessMapspace = value; } }
        [DataMember(IsRequired = false)]
        public double? ArrowHeadLength { get { return mArrowHeadLength; } set { mArrowHeadLength = value; } }
        [DataMember(IsRequired = false)]
        public double? ArrowHeadLengthMapspace { get { return mArrowHeadLengthMapspace; } set { mArrowHeadLengthMapspace = value; } }
        [DataMember(IsRequired = false)]
        public MarkupCoordinate MeasurementOffsetVec { get { return mMeasurementOffsetVec; } set { mMeasurementOffsetVec = value; } }
        public bool Published { get { return mPublished; } set { mPublished = value; } }
        /// <summary>
        /// The property keeps the lower-case name of its backing field.
        /// </summary>
        public int? pageNumber { get { return mpageNumber; } set { mpageNumber = value; } }
        [DataMember(IsRequired = false)]
        public int? StampFileID { get { return mStampFileID; } set { mStampFileID = value; } }
    }
}
