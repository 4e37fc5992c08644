/*
 * Describes one level: external id, name, elevation, a 3D flag, an optional default drawing id and
 * a user type. Each property stores and returns its field unchanged.
 */
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class LevelInfo
{
	private string _ExternalID;

	private string _Name;

	/// <summary>
	/// A double with no range check; an unset level reads as 0.0.
	/// </summary>
	private double _Elevation;

	private bool _Has3D;

	private string _DefaultDrawingExternalID;

	/// <summary>
	/// Until it is set, this holds the enum's zero value.
	/// </summary>
	private LevelUserTypeEnum _UserType;

	public string ExternalID
	{
		get
		{
			return _ExternalID;
		}
		set
		{
			_ExternalID = value;
		}
	}

	public string Name
	{
		get
		{
			return _Name;
		}
		set
		{
			_Name = value;
		}
	}

	public double Elevation
	{
		get
		{
			return _Elevation;
		}
		set
		{
			_Elevation = value;
		}
	}

	public bool Has3D
	{
		get
		{
			return _Has3D;
		}
		set
		{
			_Has3D = value;
		}
	}

    /// <summary>
    /// Both DataMember properties are marked not required, so they are optional members.
    /// </summary>
    [DataMember(IsRequired = false)]
	public string DefaultDrawingExternalID
	{
		get
		{
			return _DefaultDrawingExternalID;
		}
		set
		{
			_DefaultDrawingExternalID = value;
		}
	}

    [DataMember(IsRequired = false)]
	public LevelUserTypeEnum UserType
	{
		get
		{
			return _UserType;
		}
		set
		{
			_UserType = value;
		}
	}
}
