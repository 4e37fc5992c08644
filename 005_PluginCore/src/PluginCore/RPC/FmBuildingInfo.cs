/*
 * Holds descriptive data for one building: location, estate, name and address strings, an integer
 * MasterId and an optional BimBuildingBaseId. Each property reads and writes its own backing field
 * with no checks.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class FmBuildingInfo
	{
		private string location;

		private string estate;

		private string name;

		private string address;

		private int masterId;

		/// <summary>
		/// Nullable, so a building can carry no value here, and null stays distinct from 0.
		/// </summary>
		private int? bimBuildingBaseId;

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
}
