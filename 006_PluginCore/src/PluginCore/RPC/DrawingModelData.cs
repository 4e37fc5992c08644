/*
 * Pairs a ViewBuildingModel with a fragment external ID string in a plain mutable holder. Both
 * values start null, and neither setter checks what it is given.
 */
using PluginCore.Functionality;

namespace PluginCore.RPC
{
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class DrawingModelData
	{
		private ViewBuildingModel buildingModel;

		private string fragmentExternalId;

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
				return this.fragmentExternalId;
			}
			set
			{
				this.fragmentExternalId = value;
			}
		}
	}
}
