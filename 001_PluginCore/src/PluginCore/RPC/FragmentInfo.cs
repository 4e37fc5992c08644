/*
 * Carries one file fragment: an id, the raw bytes, geometry and bounding text, room and polygon
 * counts, a main-file flag and, further down, optional extras with a linked drawing. Each property
 * only stores and returns its field, with no checks made here.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using CalbedexDocProxy;

namespace PluginCore.RPC;

[ComVisible(false)]
public class FragmentInfo
{
	private string fileId;

	/// <summary>
	/// The setter keeps the array reference it is given, so later changes the caller makes to that
	/// array show through FileData.
	/// </summary>
	private byte[] fileData;

	private string geometrySelection;

	private string boundingVolume;

	private int roomCount;

	private int polygonCount;

	/// <summary>
	/// Defaults to false, so a fragment does not count as the main file unless a caller sets it.
	/// </summary>
	private bool isMainFile;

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

	private int grossPolygonCount;

	private string payloadGuid;

	private DrawingInfo drawing;

	/// <summary>
	/// This and the two members below carry an optional data-member mark, while the earlier
	/// properties carry none.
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
