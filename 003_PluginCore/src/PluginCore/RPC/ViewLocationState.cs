/*
 * Holds a snapshot of where and how a view is positioned, as plain mutable properties: ids for the
 * building, drawing, level and viewport, 2D and 3D camera values, a map position and zoom,
 * selection, clipping, filter and measurement data. Each public property reads and writes its own
 * private field with no checks or side effects, so any caller can set any combination of values in
 * any order.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Runtime.InteropServices;
using Autodesk.Revit.Exceptions;
using System.ServiceModel;
using System.Windows;
using Autodesk.Revit.DB.DirectContext3D;

namespace PluginCore.RPC
{
    /// <summary>
    /// Keeps this type hidden from COM clients even if the assembly itself is exposed to COM.
    /// </summary>
    [ComVisible(false)]
    public class ViewLocationState
    {
        /// <summary>
        /// Being non-nullable, the view state starts at the enum's zero value when nothing assigns
        /// it, unlike the nullable fields below.
        /// </summary>
        private ViewStateEnum _viewstate;
        /// <summary>
        /// Nullable value fields start as null, so "not set" stays distinct from a real 0 or 0.0.
        /// </summary>
        private int? _buildingbaseid;
        private string _drawingexternalid;
        private int? _drawingid;
        private string _levelexternalid;
        /// <summary>
        /// GeoPosition, Vector3 and MeasurementPlane are wrapped in Nullable, so they are value
        /// types and each of these fields starts as null.
        /// </summary>
        private GeoPosition? _view2;
        private Vector3? _view3;
        private Vector3? _dir3;
        private Vector3? _click3;
        private GeoPosition? _latlon;
        private double? _zoomlevel;
        /// <summary>
        /// List and string fields start as null, not empty, so readers must check for null before
        /// use.
        /// </summary>
        private List<string> _selectedelementuniqueids;
        private List<string> _peeldata;
        private List<double> _clippingdata;
        private int? _captureitemid;
        private string _filterdescriptor;
        private List<int> _workpackagefilterids;
        private MeasurementPlane? _measureplane;
        private string _measurements;
        private string _viewportexternalid;
        private List<KeyValueSharedIntString> _pointcloudviewcapturegroupids;
        private int? _activecustommapproviderid;
        private int? _activemapprovidertype;
        public ViewStateEnum ViewState { get { return _viewstate; } set { _viewstate = value; } }
        public int? BuildingBaseID { get { return _buildingbaseid; } set { _buildingbaseid = value; } }
        public string DrawingExternalID { get { return _drawingexternalid; } set { _drawingexternalid = value; } }
        public int? DrawingID { get { return _drawingid; } set { _drawingid = value; } }
        public string LevelExternalID { get { return _levelexternalid; } set { _levelexternalid = value; } }
        public GeoPosition? View2 { get { return _view2; } set { _view2 = value; } }
        public Vector3? View3 { get { return _view3; } set { _view3 = value; } }
        public Vector3? Dir3 { get { return _dir3; } set { _dir3 = value; } }
        public Vector3? Click3 { get { return _click3; } set { _click3 = value; } }
        public GeoPosition? LatLon { get { return _latlon; } set { _latlon = value; } }
        public double? ZoomLevel { get { return _zoomlevel; } set { _zoomlevel = value; } }
        /// <summary>
        /// The setter keeps the reference it is given, so later changes to the caller's list show
        /// up here and the reverse.
        /// </summary>
        public List<string> SelectedElementUniqueIDs { get { return _selectedelementuniqueids; } set { _selectedelementuniqueids = value; } }
        public List<string> PeelData { get { return _peeldata; } set { _peeldata = value; } }
        public List<double> ClippingData { get { return _clippingdata; } set { _clippingdata = value; } }
        public int? CaptureItemID { get { return _captureitemid; } set { _captureitemid = value; } }
        public string FilterDescriptor { get { return _filterdescriptor; } set { _filterdescriptor = value; } }
        public List<int> WorkPackageFilterIDs { get { return _workpackagefilterids; } set { _workpackagefilterids = value; } }
        public MeasurementPlane? MeasurePlane { get { return _measureplane; } set { _measureplane = value; } }
        public string Measurements { get { return _measurements; } set { _measurements = value; } }
        public string ViewPortExternalID { get { return _viewportexternalid; } set { _viewportexternalid = value; } }
        /// <summary>
        /// Unlike every other property, this name begins with a lower-case letter, and code that
        /// looks it up by name must match that spelling.
        /// </summary>
        public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs { get { return _pointcloudviewcapturegroupids; } set { _pointcloudviewcapturegroupids = value; } }
        public int? ActiveCustomMapProviderID { get { return _activecustommapproviderid; } set { _activecustommapproviderid = value; } }
        public int? ActiveMapProviderType{ get { return _activemapprovidertype; } set { _activemapprovidertype = value; } }
    }
}
