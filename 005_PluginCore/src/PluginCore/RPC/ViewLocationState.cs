/*
 * Holds one snapshot of a viewer's location and view settings as plain settable properties with no
 * logic. Every member except ViewState is nullable or a reference type, so unset members read as
 * null, while ViewState starts at the enum's zero value.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// Keeps this type hidden from COM even if the assembly as a whole is marked COM-visible.
    /// </summary>
    [ComVisible(false)]
    public class ViewLocationState
    {
        public ViewStateEnum ViewState { get; set; }

        public int? BuildingBaseID { get; set; }

        public string DrawingExternalID { get; set; }

        public int? DrawingID { get; set; }

        public string LevelExternalID { get; set; }

        /// <summary>
        /// Because these values are wrapped in Nullable, readers must check HasValue before reading
        /// Value.
        /// </summary>
        public Double2? View2 { get; set; }

        public Point3D? View3 { get; set; }

        public Point3D? Dir3 { get; set; }

        public Point3D? Click3 { get; set; }

        public Double2? LatLon { get; set; }

        public double? ZoomLevel { get; set; }

        /// <summary>
        /// No list is created here, so a new instance holds null rather than an empty list, and
        /// readers must null-check before iterating.
        /// </summary>
        public List<string> SelectedElementUniqueIDs { get; set; }

        public List<string> PeelData { get; set; }

        public List<double> ClippingData { get; set; }

        public int? CaptureItemID { get; set; }

        public string FilterDescriptor { get; set; }

        public List<int> WorkPackageFilterIDs { get; set; }

        public MeasurementPlane? MeasurePlane { get; set; }

        public string Measurements { get; set; }

        public string ViewPortExternalID { get; set; }

        public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs { get; set; }

        public int? ActiveCustomMapProviderID { get; set; }

        public int? ActiveMapProviderType { get; set; }
    }
}
