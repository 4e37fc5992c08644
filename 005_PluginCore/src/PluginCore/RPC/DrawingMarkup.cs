/*
 * Describes a single markup shape as settable properties: its shape type, a list of
 * MarkupCoordinate points, styling, label placement and several identifiers. Most optional values
 * are nullable, so null means unset. LineThickness and LineThicknessMapspace are plain doubles
 * that default to zero. Several size values come in pairs, one plain and one suffixed Mapspace.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class DrawingMarkup
    {
        [DataMember(IsRequired = false)]
        public int? ID { get; set; }

        [DataMember(IsRequired = false)]
        public int? MasterID { get; set; }

        /// <summary>
        /// Unlike the other identifiers, this one is not nullable, so an unset value reads as 0.
        /// </summary>
        public int FSFileMasterID { get; set; }

        public int? FSFileUploadID { get; set; }

        public int? FSAreaFileRevisionID { get; set; }

        public int? MarkupSetID { get; set; }

        public BuildMarkupShapeTypeEnum ShapeType { get; set; }

        /// <summary>
        /// Null until assigned, because the class never creates the list itself, so code reading
        /// Coordinates must handle null.
        /// </summary>
        public List<MarkupCoordinate> Coordinates { get; set; }

        [DataMember(IsRequired = false)]
        public double? Rotation { get; set; }

        [DataMember(IsRequired = false)]
        public string Color { get; set; }

        [DataMember(IsRequired = false)]
        public string Label { get; set; }

        [DataMember(IsRequired = false)]
        public double? FontSize { get; set; }

        [DataMember(IsRequired = false)]
        public double? FontSizeMapspace { get; set; }

        [DataMember(IsRequired = false)]
        public MarkupCoordinate LabelPosition { get; set; }

        [DataMember(IsRequired = false)]
        public MarkupCoordinate LabelAttachmentPosition { get; set; }

        public double LineThickness { get; set; }

        public double LineThicknessMapspace { get; set; }

        [DataMember(IsRequired = false)]
        public double? ArrowHeadLength { get; set; }

        [DataMember(IsRequired = false)]
        public double? ArrowHeadLengthMapspace { get; set; }

        [DataMember(IsRequired = false)]
        public MarkupCoordinate MeasurementOffsetVec { get; set; }

        public bool Published { get; set; }

        public int? pageNumber { get; set; }

        [DataMember(IsRequired = false)]
        public int? StampFileID { get; set; }
    }
}
