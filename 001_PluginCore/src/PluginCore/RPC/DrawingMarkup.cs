/*
 * Describes one markup shape on a drawing file: its shape type, coordinate list, styling, label
 * placement and published flag. Optional members are nullable types or references, so an unset
 * value stays null instead of defaulting to zero.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC;

[ComVisible(false)]
public class DrawingMarkup
{
    /// <summary>
    /// DataMember(IsRequired = false) lets serialized data omit these identifiers.
    /// </summary>
    [DataMember(IsRequired = false)]
    public int? ID { get; set; }

    [DataMember(IsRequired = false)]
    public int? MasterID { get; set; }

    /// <summary>
    /// FSFileMasterID is a plain int, so an unset value reads as 0 rather than null.
    /// </summary>
    public int FSFileMasterID { get; set; }

    public int? FSFileUploadID { get; set; }

    public int? FSAreaFileRevisionID { get; set; }

    public int? MarkupSetID { get; set; }

    public BuildMarkupShapeTypeEnum ShapeType { get; set; }

    public List<MarkupCoordinate> Coordinates { get; set; }

    /// <summary>
    /// Sizes such as Rotation, FontSize and ArrowHeadLength are nullable, so an absent value can be
    /// told apart from an explicit 0.
    /// </summary>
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

    /// <summary>
    /// Unlike the other sizes, both line thickness values are non-nullable and default to 0.
    /// </summary>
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
