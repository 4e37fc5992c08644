/*
 * Holds one view's location and display state as independent, settable values, with no logic,
 * validation or links between properties, so any combination may be set, including one where every
 * optional value is null.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// The attribute keeps this type out of COM type export even when the assembly itself is
    /// COM-visible.
    /// </summary>
    [ComVisible(false)]// Exclude from COM
    public class ViewLocationState
    {
        /// <summary>
        /// Unlike the other state values this one is not nullable, so a fresh instance reports the
        /// enum's zero value rather than "unset".
        /// </summary>
        private ViewStateEnum _viewState;
        public ViewStateEnum ViewState
        {
            get { return _viewState; }
            set { _viewState = value; }
        }

        /// <summary>
        /// Nullable ints let callers tell "not given" (null) apart from a real ID of 0; a new
        /// instance starts with null.
        /// </summary>
        private int? _BuildingBaseID;
        public int? BuildingBaseID
        {
            get { return _BuildingBaseID; }
            set { _BuildingBaseID = value; }
        }

        /// <summary>
        /// String identifiers start as null and accept any text, including empty, without checks.
        /// </summary>
        private string _DrawingExternalID;
        public string DrawingExternalID
        {
            get { return _DrawingExternalID; }
            set { _DrawingExternalID = value; }
        }

        private int? _DrawingID;
        public int? DrawingID
        {
            get { return _DrawingID; }
            set { _DrawingID = value; }
        }

        private string _LevelExternalID;
        public string LevelExternalID
        {
            get { return _LevelExternalID; }
            set { _LevelExternalID = value; }
        }

        /// <summary>
        /// The nullable wrappers mean these coordinate types are structs, so reading the property
        /// returns a copy and changing it needs a full reassignment.
        /// </summary>
        private Double2? _View2;
        public Double2? View2
        {
            get { return _View2; }
            set { _View2 = value; }
        }

        private Vector3D? _View3;
        public Vector3D? View3
        {
            get { return _View3; }
            set { _View3 = value; }
        }

        private Vector3D? _Dir3;
        public Vector3D? Dir3
        {
            get { return _Dir3; }
            set { _Dir3 = value; }
        }

        private Vector3D? _Click3;
        public Vector3D? Click3
        {
            get { return _Click3; }
            set { _Click3 = value; }
        }

        private Double2? _LatLon;
        public Double2? LatLon
        {
            get { return _LatLon; }
            set { _LatLon = value; }
        }

        private double? _ZoomLevel;
        public double? ZoomLevel
        {
            get { return _ZoomLevel; }
            set { _ZoomLevel = value; }
        }

        /// <summary>
        /// List properties hand back the stored list instance itself, so adding to it through the
        /// getter changes this object's state; the setter keeps the caller's reference rather than
        /// a copy.
        /// </summary>
        private List<string> _SelectedElementUniqueIDs;
        public List<string> SelectedElementUniqueIDs
        {
            get { return _SelectedElementUniqueIDs; }
            set { _SelectedElementUniqueIDs = value; }
        }

        private List<string> _PeelData;
        public List<string> PeelData
        {
            get { return _PeelData; }
            set { _PeelData = value; }
        }

        /// <summary>
        /// No element count is enforced here, so any list length, including empty, is accepted.
        /// </summary>
        private List<double> _ClippingData;
        public List<double> ClippingData
        {
            get { return _ClippingData; }
            set { _ClippingData = value; }
        }

        private int? _CaptureItemID;
        public int? CaptureItemID
        {
            get { return _CaptureItemID; }
            set { _CaptureItemID = value; }
        }

        private string _FilterDescriptor;
        public string FilterDescriptor
        {
            get { return _FilterDescriptor; }
            set { _FilterDescriptor = value; }
        }

        private List<int> _WorkPackageFilterIDs;
        public List<int> WorkPackageFilterIDs
        {
            get { return _WorkPackageFilterIDs; }
            set { _WorkPackageFilterIDs = value; }
        }

        /// <summary>
        /// As with the other nullable structs, null marks the value as absent.
        /// </summary>
        private Vector4D? _MeasurePlane;
        public Vector4D? MeasurePlane
        {
            get { return _MeasurePlane; }
            set { _MeasurePlane = value; }
        }


        private string _Measurements;
        public string Measurements
        {
            get { return _Measurements; }
            set { _Measurements = value; }
        }


        private string _ViewPortExternalID;
        public string ViewPortExternalID
        {
            get { return _ViewPortExternalID; }
            set { _ViewPortExternalID = value; }
        }

        /// <summary>
        /// Starts as null, not as an empty list, so callers must check before enumerating.
        /// </summary>
        private List<KeyValueSharedIntString> _pointCloudViewCaptureGroupIDs;
        public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs
        {
            get { return _pointCloudViewCaptureGroupIDs; }
            set { _pointCloudViewCaptureGroupIDs = value; }
        }

        private int? _ActiveCustomMapProviderID;
        public int? ActiveCustomMapProviderID
        {
            get { return _ActiveCustomMapProviderID; }
            set { _ActiveCustomMapProviderID = value; }
        }

        /// <summary>
        /// Stored as a plain int, so any integer is accepted, not only a fixed set of values.
        /// </summary>
        private int? _ActiveMapProviderType;
        public int? ActiveMapProviderType
        {
            get { return _ActiveMapProviderType; }
            set { _ActiveMapProviderType = value; }
        }
    }
}
