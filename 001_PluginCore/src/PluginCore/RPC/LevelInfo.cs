/*
 * Describes one building level: an external id, a name, an elevation and a 3D flag, plus an
 * optional default drawing id and a user type. All members are plain stored fields with no checks
 * or derived values.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using CalbedexDocProxy;

namespace PluginCore.RPC;

[ComVisible(false)]
public class LevelInfo
{
	private string externalId;

	private string name;

	private double elevation;

	private bool has3D;

	public string ExternalID
	{
		get
		{
			return externalId;
		}
		set
		{
			externalId = value;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public double Elevation
	{
		get
		{
			return elevation;
		}
		set
		{
			elevation = value;
		}
	}

	public bool Has3D
	{
		get
		{
			return has3D;
		}
		set
		{
			has3D = value;
		}
	}

	/// <summary>
	/// Stays null unless set, so a level need not name a default drawing.
	/// </summary>
	private string defaultDrawingExternalId;

	[DataMember(IsRequired = false)]
	public string DefaultDrawingExternalID
	{
		get
		{
			return defaultDrawingExternalId;
		}
		set
		{
			defaultDrawingExternalId = value;
		}
	}

	/// <summary>
	/// Left unset, this holds the zero value of LevelUserTypeEnum, whichever member that is.
	/// </summary>
	private LevelUserTypeEnum userType;

	[DataMember(IsRequired = false)]
	public LevelUserTypeEnum UserType
	{
		get
		{
			return userType;
		}
		set
		{
			userType = value;
		}
	}
}
