/*
 * Holds one building's view data: a building ID, a base ID, a name, a cache path and a tag, each
 * stored and returned unchanged by plain properties.
 */
using System.Runtime.Serialization;
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class ViewBuilding
	{
		private int buildingID;
		private int baseID;
		private string name;
		private string cachePath;
		private string tag;
		public int BuildingID
		{
			get
			{
				return buildingID;
			}
			set
			{
				buildingID = value;
			}
		}
		public int BaseID
		{
			get
			{
				return baseID;
			}
			set
			{
				baseID = value;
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
		public string CachePath
		{
			get
			{
				return cachePath;
			}
			set
			{
				cachePath = value;
			}
		}
		/// <summary>
		/// IsRequired = false marks Tag as optional for a data-contract serializer, so input
		/// without it leaves Tag at null.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}
	}
}
