/*
 * Carries one file fragment and its statistics: raw bytes with an id, geometry-selection and
 * bounding-volume strings, room and polygon counts, a main-file flag, and three optional extras.
 * Properties pass straight through to private fields with no validation, and the FileData getter
 * hands back the stored array itself.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class FragmentInfo
	{
		private string fileId;

		/// <summary>
		/// Starts null until assigned, so readers must handle a fragment with no data.
		/// </summary>
		private byte[] fileData;

		private string geometrySelection;

		private string boundingVolume;

		private int roomCount;

		private int polygonCount;

		private bool isMainFile;

		private int grossPolygonCount;

		private string payloadGuid;

		private DrawingInfo drawing;

		public string FileID
		{
			get
			{
				return fileId;
			}
			set
			{
				fileId = value;
			}
		}

		public byte[] FileData
		{
			get
			{
				return fileData;
			}
			set
			{
				fileData = value;
			}
		}

		public string GeometrySelection
		{
			get
			{
				return geometrySelection;
			}
			set
			{
				geometrySelection = value;
			}
		}

		public string BoundingVolume
		{
			get
			{
				return boundingVolume;
			}
			set
			{
				boundingVolume = value;
			}
		}

		public int RoomCount
		{
			get
			{
				return roomCount;
			}
			set
			{
				roomCount = value;
			}
		}

		public int PolygonCount
		{
			get
			{
				return polygonCount;
			}
			set
			{
				polygonCount = value;
			}
		}

		public bool IsMainFile
		{
			get
			{
				return isMainFile;
			}
			set
			{
				isMainFile = value;
			}
		}

		/// <summary>
		/// This and the next two properties are marked DataMember with IsRequired false, flagging
		/// them as optional; when unset they keep their defaults of 0 or null.
		/// </summary>
		[DataMember(IsRequired = false)]
		public int GrossPolygonCount
		{
			get
			{
				return grossPolygonCount;
			}
			set
			{
				grossPolygonCount = value;
			}
		}

		[DataMember(IsRequired = false)]
		public string PayloadGuid
		{
			get
			{
				return payloadGuid;
			}
			set
			{
				payloadGuid = value;
			}
		}

		[DataMember(IsRequired = false)]
		public DrawingInfo Drawing
		{
			get
			{
				return drawing;
			}
			set
			{
				drawing = value;
			}
		}
	}
}
