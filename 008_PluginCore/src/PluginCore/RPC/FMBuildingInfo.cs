/*
 * Holds descriptive data for one building: four text fields plus two identifiers, one of which can
 * be absent. Every property reads or writes its backing field directly, with no checks.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class FmBuildingInfo
{
	private string _location;

	private string _estate;

	private string _name;

	private string _address;

	/// <summary>
	/// Not nullable, so an unset master id reads as 0 and cannot be told apart from a real 0.
	/// </summary>
	private int _masterId;

	/// <summary>
	/// Nullable, so null means no base id was supplied, unlike MasterId.
	/// </summary>
	private int? _bimBuildingBaseId;

    public string Location
    {
        get
        {
            return _location;
        }
        set
        {
            _location = value;
        }
    }

    public string Estate
    {
        get
        {
            return _estate;
        }
        set
        {
            _estate = value;
        }
    }

    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    public string Address
    {
        get
        {
            return _address;
        }
        set
        {
            _address = value;
        }
    }

    public int MasterId
    {
        get
        {
            return _masterId;
        }
        set
        {
            _masterId = value;
        }
    }

    public int? BimBuildingBaseId
    {
        get
        {
            return _bimBuildingBaseId;
        }
        set
        {
            _bimBuildingBaseId = value;
        }
    }
}
