/*
 * Describes one file fragment: its id, raw bytes, selection and bounding strings, room and polygon
 * counts, whether it is the main file, and an optional drawing. Each property reads or writes its
 * backing field directly, with no validation or copying.
 */
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class FragmentInfo
{
	private string _fileID;

	/// <summary>
	/// The setter keeps the caller's array reference, so later changes to that array show through
	/// FileData.
	/// </summary>
	private byte[] _fileData;

	private string _geometrySelection;

	private string _boundingVolume;

	/// <summary>
	/// The integer counts start at 0 and accept any value, including negatives, since nothing
	/// checks them.
	/// </summary>
	private int _roomCount;

	private int _polygonCount;

	private bool _isMainFile;

	private int _grossPolygonCount;

	private string _payloadGuid;

	private DrawingInfo _drawing;

    public string FileID
    {
        get
        {
            return _fileID;
        }
        set
        {
            _fileID = value;
        }
    }

    public byte[] FileData
    {
        get
        {
            return _fileData;
        }
        set
        {
            _fileData = value;
        }
    }

    public string GeometrySelection
    {
        get
        {
            return _geometrySelection;
        }
        set
        {
            _geometrySelection = value;
        }
    }

    public string BoundingVolume
    {
        get
        {
            return _boundingVolume;
        }
        set
        {
            _boundingVolume = value;
        }
    }

    public int RoomCount
    {
        get
        {
            return _roomCount;
        }
        set
        {
            _roomCount = value;
        }
    }

    public int PolygonCount
    {
        get
        {
            return _polygonCount;
        }
        set
        {
            _polygonCount = value;
        }
    }

    public bool IsMainFile
    {
        get
        {
            return _isMainFile;
        }
        set
        {
            _isMainFile = value;
        }
    }

    /// <summary>
    /// The last three properties carry DataMember with IsRequired = false, which marks them as
    /// optional members.
    /// </summary>
    [DataMember(IsRequired = false)]
	public int GrossPolygonCount
	{
		get
		{
			return _grossPolygonCount;
		}
		set
		{
			_grossPolygonCount = value;
		}
	}

    [DataMember(IsRequired = false)]
	public string PayloadGuid
	{
		get
		{
			return _payloadGuid;
		}
		set
		{
			_payloadGuid = value;
		}
	}

    [DataMember(IsRequired = false)]
	public DrawingInfo Drawing
	{
		get
		{
			return _drawing;
		}
		set
		{
			_drawing = value;
		}
	}
}
