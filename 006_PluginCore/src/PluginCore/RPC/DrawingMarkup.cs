/*
 * Describes one markup shape placed on a drawing: its identifiers, shape type, list of
 * MarkupCoordinate points, styling such as colour, label, font size, line thickness and arrow head
 * length, a published flag, a page number and an optional stamp file. Several sizes come in pairs,
 * one plain and one with a Mapspace suffix, stored in separate fields. Nothing here converts one
 * into the other, so a caller changing one must set the other itself. Properties are plain get/set
 * with no validation, and the DataMember(IsRequired = false) marks flag the members a serialized
 * form may omit.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class DrawingMarkup
	{
		/// <summary>
		/// Nullable, so null means no ID is held, which stays distinct from an ID of 0.
		/// </summary>
		private int? id;

		private int? masterId;

		/// <summary>
		/// Unlike the neighbouring ID fields this is a plain int, so an unset value reads as 0, not
		/// null.
		/// </summary>
		private int fsFileMasterId;

		private int? fsFileUploadId;

		private int? fsAreaFileRevisionId;

		private int? markupSetId;

		private BuildMarkupShapeTypeEnum shapeType;

		/// <summary>
		/// The getter returns this same List instance, so additions or removals made by a caller
		/// change this markup's points. The list is null until assigned.
		/// </summary>
		private List<MarkupCoordinate> coordinates;

		private double? rotation;

		private string color;

		private string label;

		private double? fontSize;

		/// <summary>
		/// Independent of fontSize, so either one may be null while the other holds a value.
		/// </summary>
		private double? fontSizeMapspace;

		private MarkupCoordinate labelPosition;

		private MarkupCoordinate labelAttachmentPosition;

		/// <summary>
		/// Non-nullable, unlike the font and arrow sizes, so an unset thickness reads as 0 and
		/// cannot mark absence. The same holds for lineThicknessMapspace.
		/// </summary>
		private double lineThickness;

		private double lineThicknessMapspace;

		private double? arrowHeadLength;

		private double? arrowHeadLengthMapspace;

		/// <summary>
		/// Stored as a MarkupCoordinate, the same type as the label positions, and null until set.
		/// </summary>
		private MarkupCoordinate measurementOffsetVec;

		private bool published;

		private int? pageNumberValue;

		private int? stampFileId;

		[DataMember(IsRequired = false)]
		public int? ID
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

		[DataMember(IsRequired = false)]
		public int? MasterID
		{
			get
			{
				return this.masterId;
			}
			set
			{
				this.masterId = value;
			}
		}

		public int FSFileMasterID
		{
			get
			{
				return this.fsFileMasterId;
			}
			set
			{
				this.fsFileMasterId = value;
			}
		}

		public int? FSFileUploadID
		{
			get
			{
				return this.fsFileUploadId;
			}
			set
			{
				this.fsFileUploadId = value;
			}
		}

		public int? FSAreaFileRevisionID
		{
			get
			{
				return this.fsAreaFileRevisionId;
			}
			set
			{
				this.fsAreaFileRevisionId = value;
			}
		}

		public int? MarkupSetID
		{
			get
			{
				return this.markupSetId;
			}
			set
			{
				this.markupSetId = value;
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

		[DataMember(IsRequired = false)]
		public double? Rotation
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

		[DataMember(IsRequired = false)]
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

		[DataMember(IsRequired = false)]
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

		[DataMember(IsRequired = false)]
		public double? FontSize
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

		[DataMember(IsRequired = false)]
		public double? FontSizeMapspace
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

		[DataMember(IsRequired = false)]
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

		[DataMember(IsRequired = false)]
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

		[DataMember(IsRequired = false)]
		public double? ArrowHeadLength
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

		[DataMember(IsRequired = false)]
		public double? ArrowHeadLengthMapspace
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

		[DataMember(IsRequired = false)]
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
		/// The public name begins in lower case while its field is pageNumberValue, so anything
		/// matching members by name sees pageNumber.
		/// </summary>
		public int? pageNumber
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

		[DataMember(IsRequired = false)]
		public int? StampFileID
		{
			get
			{
				return this.stampFileId;
			}
			set
			{
				this.stampFileId = value;
			}
		}
	}
}
