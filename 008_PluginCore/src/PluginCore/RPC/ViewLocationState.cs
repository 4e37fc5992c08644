/*
 * Holds a snapshot of a view's location and display settings as a plain bag of values in the RPC
 * namespace, with no behaviour of its own. Each public property reads and writes one matching
 * private auto-property without any checks, so a value comes back exactly as it was set. Nullable
 * members start as null, which lets an unset part of the state be told apart from a zero or empty
 * value. No member depends on another, so the properties can be set in any order.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps this type out of COM type-library export, even when the rest of the
    /// assembly is COM-visible.
    /// </summary>
    [ComVisible(false)]
    public class ViewLocationState
    {
        /// <summary>
        /// These private members are auto-properties rather than fields, and each one backs exactly
        /// one public property below.
        /// </summary>
        private ViewStateEnum viewState { get; set; }
        private int? _buildingBaseID { get; set; }
        private string _drawingExternalID { get; set; }
        private int? _drawingID { get; set; }
        private string _levelExternalID { get; set; }
        private Contour? _view2 { get; set; }
        private Vector3D? _view3 { get; set; }
        private Vector3D? _dir3 { get; set; }
        private Vector3D? _click3 { get; set; }
        private Contour? _latLon { get; set; }
        private double? _zoomLevel { get; set; }
        /// <summary>
        /// List members hold the caller's list reference; nothing copies it, so later changes made
        /// through either reference show up through the other.
        /// </summary>
        private List<string> _selectedElementUniqueIDs { get; set; }
        private List<string> _peelData { get; set; }
        private List<double> _clippingData { get; set; }
        private int? _captureItemID { get; set; }
        private string _filterDescriptor { get; set; }
        private List<int> _workPackageFilterIDs { get; set; }
        private MeasurementPlane? measurePlane { get; set; }
        private string _measurements { get; set; }
        private string _viewPortExternalID { get; set; }
        private List<KeyValueSharedIntString> _pointCloudViewCaptureGroupIDs { get; set; }
        private int? _activeCustomMapProviderID { get; set; }
        private int? _activeMapProviderType { get; set; }

        /// <summary>
        /// ViewState is the only non-nullable value member, so it cannot be left unset; a new
        /// instance holds the enum's default (zero) value.
        /// </summary>
        public ViewStateEnum ViewState { get => viewState; set => viewState = value; }
        public int? BuildingBaseID { get => _buildingBaseID; set => _buildingBaseID = value; }
        public string DrawingExternalID { get => _drawingExternalID; set => _drawingExternalID = value; }

        public int? DrawingID { get => _drawingID; set => _drawingID = value; }
        public string LevelExternalID { get => _levelExternalID; set => _levelExternalID = value; }
        public Contour? View2 { get => _view2; set => _view2 = value; }
        public Vector3D? View3 { get => _view3; set => _view3 = value; }
        public Vector3D? Dir3 { get => _dir3; set => _dir3 = value; }
        public Vector3D? Click3 { get => _click3; set => _click3 = value; }
        public Contour? LatLon { get => _latLon; set => _latLon = value; }
        public double? ZoomLevel { get => _zoomLevel; set => _zoomLevel = value; }
        public List<string> SelectedElementUniqueIDs { get => _selectedElementUniqueIDs; set => _selectedElementUniqueIDs = value; }
        public List<string> PeelData { get => _peelData; set => _peelData = value; }
        public List<double> ClippingData { get => _clippingData; set => _clippingData = value; }
        public int? CaptureItemID { get => _captureItemID; set => _captureItemID = value; }
        public string FilterDescriptor { get => _filterDescriptor; set => _filterDescriptor = value; }
        public List<int> WorkPackageFilterIDs { get => _workPackageFilterIDs; set => _workPackageFilterIDs = value; }
        public MeasurementPlane? MeasurePlane { get => measurePlane; set => measurePlane = value; }
        public string Measurements { get => _measurements; set => _measurements = value; }
        public string ViewPortExternalID { get => _viewPortExternalID; set => _viewPortExternalID = value; }
        /// <summary>
        /// This public name starts with a lowercase letter, unlike the others, so code that looks
        /// members up by name must use this exact spelling.
        /// </summary>
        public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs { get => _pointCloudViewCaptureGroupIDs; set => _pointCloudViewCaptureGroupIDs = value; }
        public int? ActiveCustomMapProviderID { get => _activeCustomMapProviderID; set => _activeCustomMapProviderID = value; }
        /// <summary>
        /// ActiveMapProviderType is an int? rather than an enum, so any integer, or null, is
        /// accepted here without range checks.
        /// </summary>
        public int? ActiveMapProviderType { get => _activeMapProviderType; set => _activeMapProviderType = value; }
    }
}
