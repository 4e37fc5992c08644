/*
 * Carries a view's location and display settings as plain settable properties with no logic of its
 * own. Apart from ViewState, every value-type member is nullable and no member has an initializer,
 * so anything a caller never sets stays null.
 */
namespace PluginCore.RPC
{
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	/// <summary>
	/// ComVisible(false) keeps this class hidden from COM clients even if the assembly exposes its
	/// types to COM.
	/// </summary>
	[ComVisible(false)]
	public class ViewLocationState
	{
		public ViewStateEnum ViewState { get; set; }

		public int? BuildingBaseID { get; set; }

		public string DrawingExternalID { get; set; }

		public int? DrawingID { get; set; }

		public string LevelExternalID { get; set; }

		public Point? View2 { get; set; }

		public SpatialVector? View3 { get; set; }

		public SpatialVector? Dir3 { get; set; }

		public SpatialVector? Click3 { get; set; }

		public Point? LatLon { get; set; }

		public double? ZoomLevel { get; set; }

		/// <summary>
		/// The lists start as null, not empty, so check them before adding or reading.
		/// </summary>
		public List<string> SelectedElementUniqueIDs { get; set; }

		public List<string> PeelData { get; set; }

		public List<double> ClippingData { get; set; }

		public int? CaptureItemID { get; set; }

		public string FilterDescriptor { get; set; }

		public List<int> WorkPackageFilterIDs { get; set; }

		public Plane3? MeasurePlane { get; set; }

		public string Measurements { get; set; }

		public string ViewPortExternalID { get; set; }

		public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs { get; set; }

		public int? ActiveCustomMapProviderID { get; set; }

		public int? ActiveMapProviderType { get; set; }
	}
}
