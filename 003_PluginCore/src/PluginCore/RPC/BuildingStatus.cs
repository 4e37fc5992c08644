/*
 * Reports a building's state as a name, a BuildingStatusEnum value, a detail string and a site
 * rights ID. The properties are plain get/set pairs, so an unassigned Status holds the enum value
 * 0 and SiteRightsID holds 0.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class BuildingStatus
	{
		string _name;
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

		BuildingStatusEnum _status;
		public BuildingStatusEnum Status
		{
			get
			{
				return _status;
			}
			set
			{
				_status = value;
			}
		}

		string _statusDetail;
		public string StatusDetail
		{
			get
			{
				return _statusDetail;
			}
			set
			{
				_statusDetail = value;
			}
		}

		int _siteRightsID;
		public int SiteRightsID
		{
			get
			{
				return _siteRightsID;
			}
			set
			{
				_siteRightsID = value;
			}
		}
	}
}
