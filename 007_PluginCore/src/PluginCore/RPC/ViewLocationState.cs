/*
 * Carries view and location state as a plain property bag with no logic, and callers set and read
 * every member directly.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps this type out of COM exports even when the assembly as a whole is
    /// COM-visible.
    /// </summary>
    [ComVisible(false)]
    public class ViewLocationState
    {
        public ViewStateEnum ViewState { get; set; }
        /// <summary>
        /// Value-type members here are nullable, so null stays distinguishable from zero or a
        /// default struct.
        /// </summary>
        public int? BuildingBaseID { get; set; }
        public string DrawingExternalID { get; set; }
        public int? DrawingID { get; set; }
        public string LevelExternalID { get; set; }
        public Vector2D2? View2 { get; set; }
        public Vector3D? View3 { get; set; }
        public Vector3D? Dir3 { get; set; }
        public Vector3D? Click3 { get; set; }
        public Vector2D2? LatLon { get; set; }
        public double? ZoomLevel { get; set; }
        /// <summary>
        /// List properties have no initializer and start as null rather than empty, so readers must
        /// check for null before iterating.
        /// </summary>
        public List<string> SelectedElementUniqueIDs { get; set; }
        public List<string> PeelData { get; set; }
        public List<double> ClippingData { get; set; }
        public int? CaptureItemID { get; set; }
        public string FilterDescriptor { get; set; }
        public List<int> WorkPackageFilterIDs { get; set; }
        public Plane2? MeasurePlane { get; set; }
        public string Measurements { get; set; }
        public string ViewPortExternalID { get; set; }
        public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs { get; set; }

        public int? ActiveCustomMapProviderID { get; set; }
        public int? ActiveMapProviderType { get; set; }
    }
}
