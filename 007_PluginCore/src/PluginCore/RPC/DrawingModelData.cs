/*
 * Pairs a ViewBuildingModel with a fragment external ID string for RPC. Both start as null and are
 * set separately, with no check that they refer to each other.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class DrawingModelData
	{
		private ViewBuildingModel buildingModel;

		private string fragmentExternalID;

		public ViewBuildingModel BuildingModel
		{
			get
			{
				return this.buildingModel;
			}
			set
			{
				this.buildingModel = value;
			}
		}

		public string FragmentExternalID
		{
			get
			{
				return this.fragmentExternalID;
			}
			set
			{
				this.fragmentExternalID = value;
			}
		}
	}
}
