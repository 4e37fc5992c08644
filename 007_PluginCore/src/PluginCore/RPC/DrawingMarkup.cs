/*
 * Describes one markup shape on a drawing file for RPC: its identifiers, shape type, coordinate
 * list, styling, label placement and publication state. Several sizes come in pairs, one plain and
 * one with a Mapspace suffix. Each of the pair is stored on its own, and nothing keeps the two in
 * step. Nullable members stay null until set. The non-nullable ones (file master ID, line
 * thicknesses, published flag) default to zero or false, so an unset value can't be told apart
 * from a real zero. Every accessor reads or writes its field directly.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class DrawingMarkup
	{
		/// <summary>
		/// ID and MasterID stay null until set, which keeps them distinct from an identifier of
		/// zero.
		/// </summary>
		private int? id;

		private int? masterID;

		/// <summary>
		/// Unlike the other ID fields, this one is not nullable and reads as 0 when never set.
		/// </summary>
		private int fsFileMasterID;

		private int? fsFileUploadID;

		private int? fsAreaFileRevisionID;

		private int? markupSetID;

		private BuildMarkupShapeTypeEnum shapeType;

		/// <summary>
		/// Starts as null, not as an empty list; the setter keeps the caller's list instance, so
		/// later edits to that list show through here.
		/// </summary>
		private List<MarkupCoordinate> coordinates;

		private double? rotation;

		private string color;

		private string label;

		private double? fontSize;

		private double? fontSizeMapspace;

		private MarkupCoordinate labelPosition;

		private MarkupCoordinate labelAttachmentPosition;

		/// <summary>
		/// Not nullable, unlike font size and arrow head length, so an unset thickness reads as
		/// 0.0.
		/// </summary>
		private double lineThickness;

		private double lineThicknessMapspace;

		private double? arrowHeadLength;

		private double? arrowHeadLengthMapspace;

		/// <summary>
		/// Stored as a MarkupCoordinate even though it is named as a vector; null when not set.
		/// </summary>
		private MarkupCoordinate measurementOffsetVec;

		private bool published;

		private int? pageNumberValue;

		private int? stampFileID;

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
				return this.masterID;
			}
			set
			{
				this.masterID = value;
			}
		}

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

		public int? FSFileUploadID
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

		public int? FSAreaFileRevisionID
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

		public int? MarkupSetID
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
		/// The property name is lower-camel while its field carries a Value suffix; any code that
		/// binds by member name must use pageNumber exactly as written.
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

		/// <summary>
		/// Declared with IsRequired false, like the other DataMember properties here; it reads as
		/// null when no value was given.
		/// </summary>
		[DataMember(IsRequired = false)]
		public int? StampFileID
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
}
