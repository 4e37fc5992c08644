/*
 * Holds one building's descriptive strings and numeric ids as a plain mutable record with get/set
 * properties; nothing is checked, so the strings start null and MasterId starts at 0.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class FmBuildingInfo
{
	private string location;

	private string estate;

	private string name;

	private string address;

	private int masterId;

	public string Location
	{
		get
		{
			return location;
		}
		set
		{
			location = value;
		}
	}

	public string Estate
	{
		get
		{
			return estate;
		}
		set
		{
			estate = value;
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

	public string Address
	{
		get
		{
			return address;
		}
		set
		{
			address = value;
		}
	}

	public int MasterId
	{
		get
		{
			return masterId;
		}
		set
		{
			masterId = value;
		}
	}

	/// <summary>
	/// Nullable, unlike MasterId, so an absent base id stays null instead of reading as 0.
	/// </summary>
	private int? bimBuildingBaseId;

	public int? BimBuildingBaseId
	{
		get
		{
			return bimBuildingBaseId;
		}
		set
		{
			bimBuildingBaseId = value;
		}
	}
}
