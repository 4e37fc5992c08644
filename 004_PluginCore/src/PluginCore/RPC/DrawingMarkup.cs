/*
 * Describes one markup shape on a file as a mutable RPC data record: its identifiers and links, a
 * shape type with a coordinate list, label text and placement, styling values, and publication and
 * page information. Each property only reads or writes its private field, and nothing here
 * computes, validates or keeps related values consistent. Several sizes come in pairs: FontSize
 * with FontSizeMapspace, LineThickness with LineThicknessMapspace, and ArrowHeadLength with
 * ArrowHeadLengthMapspace. Each half of a pair is stored separately, so a caller that changes one
 * value must set the other itself.
 */
namespace PluginCore.RPC
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    [ComVisible(false)]
    public class DrawingMarkup
    {
        private int? idField;
        private int? masterIDField;
        private int fSFileMasterIDField;
        private int? fSFileUploadIDField;
        private int? fSAreaFileRevisionIDField;
        private int? markupSetIDField;
        private BuildMarkupShapeTypeEnum shapeTypeField;
        private List<MarkupCoordinate> coordinatesField;
        private double? rotationField;
        private string colorField;
        private string labelField;
        private double? fontSizeField;
        private double? fontSizeMapspaceField;
        private MarkupCoordinate labelPositionField;
        private MarkupCoordinate labelAttachmentPositionField;
        private double lineThicknessField;
        private double lineThicknessMapspaceField;
        private double? arrowHeadLengthField;
        private double? arrowHeadLengthMapspaceField;
        private MarkupCoordinate measurementOffsetVecField;
        private bool publishedField;
        private int? pageNumberField;
        private int? stampFileIDField;

        /// <summary>
        /// ID and MasterID are nullable and marked optional for data-contract serializers, so
        /// either can be left null, which is distinct from 0.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? ID
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        [DataMember(IsRequired = false)]
        public int? MasterID
        {
            get { return this.masterIDField; }
            set { this.masterIDField = value; }
        }

        /// <summary>
        /// Unlike the other ID properties, FSFileMasterID is a plain int, so an instance where it
        /// was never set reports 0 rather than null.
        /// </summary>
        public int FSFileMasterID
        {
            get { return this.fSFileMasterIDField; }
            set { this.fSFileMasterIDField = value; }
        }

        public int? FSFileUploadID
        {
            get { return this.fSFileUploadIDField; }
            set { this.fSFileUploadIDField = value; }
        }

        public int? FSAreaFileRevisionID
        {
            get { return this.fSAreaFileRevisionIDField; }
            set { this.fSAreaFileRevisionIDField = value; }
        }

        public int? MarkupSetID
        {
            get { return this.markupSetIDField; }
            set { this.markupSetIDField = value; }
        }

        public BuildMarkupShapeTypeEnum ShapeType
        {
            get { return this.shapeTypeField; }
            set { this.shapeTypeField = value; }
        }

        /// <summary>
        /// The list starts out null and is never created here, so code must assign a list before
        /// adding coordinates. The getter returns the same list object, so any change made through
        /// it changes this markup.
        /// </summary>
        public List<MarkupCoordinate> Coordinates
        {
            get { return this.coordinatesField; }
            set { this.coordinatesField = value; }
        }

        [DataMember(IsRequired = false)]
        public double? Rotation
        {
            get { return this.rotationField; }
            set { this.rotationField = value; }
        }

        [DataMember(IsRequired = false)]
        public string Color
        {
            get { return this.colorField; }
            set { this.colorField = value; }
        }

        [DataMember(IsRequired = false)]
        public string Label
        {
            get { return this.labelField; }
            set { this.labelField = value; }
        }

        [DataMember(IsRequired = false)]
        public double? FontSize
        {
            get { return this.fontSizeField; }
            set { this.fontSizeField = value; }
        }

        [DataMember(IsRequired = false)]
        public double? FontSizeMapspace
        {
            get { return this.fontSizeMapspaceField; }
            set { this.fontSizeMapspaceField = value; }
        }

        /// <summary>
        /// LabelPosition, LabelAttachmentPosition and MeasurementOffsetVec are optional
        /// MarkupCoordinate references that stay null until set.
        /// </summary>
        [DataMember(IsRequired = false)]
        public MarkupCoordinate LabelPosition
        {
            get { return this.labelPositionField; }
            set { this.labelPositionField = value; }
        }

        [DataMember(IsRequired = false)]
        public MarkupCoordinate LabelAttachmentPosition
        {
            get { return this.labelAttachmentPositionField; }
            set { this.labelAttachmentPositionField = value; }
        }

        /// <summary>
        /// LineThickness and LineThicknessMapspace are non-nullable, so an unset thickness reads as
        /// 0 rather than absent; the font size and arrowhead length pairs are nullable instead.
        /// </summary>
        public double LineThickness
        {
            get { return this.lineThicknessField; }
            set { this.lineThicknessField = value; }
        }

        public double LineThicknessMapspace
        {
            get { return this.lineThicknessMapspaceField; }
            set { this.lineThicknessMapspaceField = value; }
        }

        [DataMember(IsRequired = false)]
        public double? ArrowHeadLength
        {
            get { return this.arrowHeadLengthField; }
            set { this.arrowHeadLengthField = value; }
        }

        [DataMember(IsRequired = false)]
        public double? ArrowHeadLengthMapspace
        {
            get { return this.arrowHeadLengthMapspaceField; }
            set { this.arrowHeadLengthMapspaceField = value; }
        }

        [DataMember(IsRequired = false)]
        public MarkupCoordinate MeasurementOffsetVec
        {
            get { return this.measurementOffsetVecField; }
            set { this.measurementOffsetVecField = value; }
        }

        /// <summary>
        /// A new markup reports false here until this is set.
        /// </summary>
        public bool Published
        {
            get { return this.publishedField; }
            set { this.publishedField = value; }
        }

        /// <summary>
        /// Null means no page number was given, which is distinct from page 0.
        /// </summary>
        public int? pageNumber
        {
            get { return this.pageNumberField; }
            set { this.pageNumberField = value; }
        }

        [DataMember(IsRequired = false)]
        public int? StampFileID
        {
            get { return this.stampFileIDField; }
            set { this.stampFileIDField = value; }
        }
    }
}
