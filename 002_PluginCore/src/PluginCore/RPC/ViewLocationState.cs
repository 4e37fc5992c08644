using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps this type out of COM exposure even when the assembly is COM-visible.
    /// The class only holds settable properties and has no constructor logic, so a new instance
    /// starts with every list and string set to null and every nullable number, point or vector
    /// empty. Readers should treat null as "not reported" rather than as an empty selection or a
    /// zero position. ViewState is not nullable, so it starts at the enum's zero value and cannot
    /// mark itself as missing. Nothing here checks ranges or keeps related fields consistent.
    /// LatLon, ZoomLevel and the clipping lists take whatever values they are given.
    /// SelectedElementUniqueIDs and WorkPackageFilterIDs are plain lists, so they keep duplicates
    /// and order as supplied.
    /// </summary>
    [ComVisible(false)]
    public class ViewLocationState
    {
        /// <summary>
        ///       The calbedex web client js part, will tell us the state of the view.
        /// </summary>
        public ViewStateEnum ViewState { get; set; }

        /// <summary>
        ///       The building base id
        /// </summary>
        public int? BuildingBaseID { get; set; }

        /// <summary>
        ///       The drawing external ID.
        /// </summary>
        public string DrawingExternalID { get; set; }

        /// <summary>
        ///       The drawing ID.
        /// </summary>
        public int? DrawingID { get; set; }

        /// <summary>
        ///       The level external ID.
        /// </summary>
        public string LevelExternalID { get; set; }

        /// <summary>
        /// The 2d location of the view
        /// </summary>
        public Double2? View2 { get; set; }

        /// <summary>
        ///       The 3d location of the view
        /// </summary>
        public Vector3D? View3 { get; set; }

        /// <summary>
        /// The direction the camera has in 3d
        /// </summary>
        public Vector3D? Dir3 { get; set; }

        /// <summary>
        /// The 3d location in 3d space of the mouse cursor
        /// </summary>
        public Vector3D? Click3 { get; set; }

        /// <summary>
        ///       The latitude and longtitude of the view.
        /// </summary>
        public Double2? LatLon { get; set; }

        /// <summary>
        ///       The zoom level.
        /// </summary>
        public double? ZoomLevel { get; set; }

        /// <summary>
        ///       Id's of elements that is selected in the calbedex model.
        /// </summary>
        public List<string> SelectedElementUniqueIDs { get; set; }

        /// <summary>
        ///       Contains data concerning clipping that is currently active.
        /// </summary>
        public List<string> PeelData { get; set; }

        /// <summary>
        ///       Z info for clipping that is currently active.
        /// </summary>
        public List<double> ClippingData { get; set; }

        /// <summary>
        ///       A layer can consist of other objects than elements, and as such, it might be a capture item ID, that is being attempted snapped upon.
        /// </summary>
        public int? CaptureItemID { get; set; }

        /// <summary>
        ///       A JSON blob of filtering factors in the calbedex table component.
        /// </summary>
        public string FilterDescriptor { get; set; }

        /// <summary>
        ///       Work package filters
        /// </summary>
        public List<int> WorkPackageFilterIDs { get; set; }

        /// <summary>
        ///       Info about the plane where measurement model will be drawn. (In a 3d setting)
        /// </summary>
        public Vector4D? MeasurePlane { get; set; }

        /// <summary>
        ///       A string-based 'serialization' of the measurement model. 
        /// 
        ///       The format is {N,L,P} where 
        ///       N: is a text corresponding to an action taken (add, remove, edit etc)
        ///       L: A JSON blob of all the layers of the measurement
        ///       P: A JSON blob of all the plans of the measurement
        ///       C: A JSON blob of colors used in the measurement
        /// </summary>
        public string Measurements { get; set; }

        /// <summary>
        /// An external ID of the activeviewport used.
        /// </summary>
        public string ViewPortExternalID { get; set; }

        /// <summary>
        /// A pair consisting of the external captureitem ID of the point cloud captureplane together 
        /// and the external id of the group from the Data.ViewCaptureGroups table.
        /// </summary>
        public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs { get; set; }

        /// <summary>
        /// The ActiveCustomMapProviderID from the Calbedex model. It should be null if not active.
        /// </summary>
        public int? ActiveCustomMapProviderID { get; set; }

        /// <summary>
        /// The ActiveMapProviderType from the Calbedex model. It should be null if not active.
        /// </summary>
        public int? ActiveMapProviderType { get; set; }
    }
}
