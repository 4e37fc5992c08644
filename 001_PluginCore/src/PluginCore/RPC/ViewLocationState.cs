/*
 * Carries view and location values as a bag of independent settings with no logic of its own. Each
 * property reads or writes its own backing field directly. Nothing is validated, defaulted or kept
 * consistent across members, so callers decide which combination is meaningful. Nullable members
 * stay null until set, so a reader can tell an unset value from a zero.
 */
using System.Collections.Generic;

namespace PluginCore.RPC
{
	/// <summary>
	/// Keeps this type hidden from COM clients, even if the assembly exposes other types to COM.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ViewLocationState
	{
		/// <summary>
		/// Not nullable, so an instance that never sets it holds the enum's zero value rather than
		/// null.
		/// </summary>
		private ViewStateEnum viewState;

		private int? buildingBaseId;

		private string drawingExternalId;

		private int? drawingId;

		private string levelExternalId;

		/// <summary>
		/// Shares its type with LatLon, but the two fields are stored separately and nothing keeps
		/// them in step.
		/// </summary>
		private BuildOptions? view2;

		/// <summary>
		/// The three vector fields are independent, so any subset of them may be set.
		/// </summary>
		private Vector3? view3;

		private Vector3? dir3;

		private Vector3? click3;

		private BuildOptions? latLon;

		private double? zoomLevel;

		/// <summary>
		/// The list fields start as null because no constructor creates them, so readers must check
		/// for null before iterating.
		/// </summary>
		private List<string> selectedElementUniqueIds;

		private List<string> peelData;

		private List<double> clippingData;

		private int? captureItemId;

		private string filterDescriptor;

		private List<int> workPackageFilterIds;

		private tf? measurePlane;

		private string measurements;

		private string viewPortExternalId;

		private List<KeyValueSharedIntString> pointCloudViewCaptureGroupIds;

		private int? activeCustomMapProviderId;

		private int? activeMapProviderType;

		public ViewStateEnum ViewState
		{
			get
			{
				return viewState;
			}
			set
			{
				viewState = value;
			}
		}

		public int? BuildingBaseID
		{
			get
			{
				return buildingBaseId;
			}
			set
			{
				buildingBaseId = value;
			}
		}

		public string DrawingExternalID
		{
			get
			{
				return drawingExternalId;
			}
			set
			{
				drawingExternalId = value;
			}
		}

		public int? DrawingID
		{
			get
			{
				return drawingId;
			}
			set
			{
				drawingId = value;
			}
		}

		public string LevelExternalID
		{
			get
			{
				return levelExternalId;
			}
			set
			{
				levelExternalId = value;
			}
		}

		public BuildOptions? View2
		{
			get
			{
				return view2;
			}
			set
			{
				view2 = value;
			}
		}

		public Vector3? View3
		{
			get
			{
				return view3;
			}
			set
			{
				view3 = value;
			}
		}

		public Vector3? Dir3
		{
			get
			{
				return dir3;
			}
			set
			{
				dir3 = value;
			}
		}

		public Vector3? Click3
		{
			get
			{
				return click3;
			}
			set
			{
				click3 = value;
			}
		}

		public BuildOptions? LatLon
		{
			get
			{
				return latLon;
			}
			set
			{
				latLon = value;
			}
		}

		public double? ZoomLevel
		{
			get
			{
				return zoomLevel;
			}
			set
			{
				zoomLevel = value;
			}
		}

		/// <summary>
		/// The getter returns the stored list itself, so edits made through it change this object's
		/// state. The setter keeps the caller's list rather than a copy, so later changes the
		/// caller makes to that list show up here too.
		/// </summary>
		public List<string> SelectedElementUniqueIDs
		{
			get
			{
				return selectedElementUniqueIds;
			}
			set
			{
				selectedElementUniqueIds = value;
			}
		}

		public List<string> PeelData
		{
			get
			{
				return peelData;
			}
			set
			{
				peelData = value;
			}
		}

		public List<double> ClippingData
		{
			get
			{
				return clippingData;
			}
			set
			{
				clippingData = value;
			}
		}

		public int? CaptureItemID
		{
			get
			{
				return captureItemId;
			}
			set
			{
				captureItemId = value;
			}
		}

		public string FilterDescriptor
		{
			get
			{
				return filterDescriptor;
			}
			set
			{
				filterDescriptor = value;
			}
		}

		public List<int> WorkPackageFilterIDs
		{
			get
			{
				return workPackageFilterIds;
			}
			set
			{
				workPackageFilterIds = value;
			}
		}

		public tf? MeasurePlane
		{
			get
			{
				return measurePlane;
			}
			set
			{
				measurePlane = value;
			}
		}

		public string Measurements
		{
			get
			{
				return measurements;
			}
			set
			{
				measurements = value;
			}
		}

		public string ViewPortExternalID
		{
			get
			{
				return viewPortExternalId;
			}
			set
			{
				viewPortExternalId = value;
			}
		}

		public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs
		{
			get
			{
				return pointCloudViewCaptureGroupIds;
			}
			set
			{
				pointCloudViewCaptureGroupIds = value;
			}
		}

		public int? ActiveCustomMapProviderID
		{
			get
			{
				return activeCustomMapProviderId;
			}
			set
			{
				activeCustomMapProviderId = value;
			}
		}

		/// <summary>
		/// Stored as a plain nullable int, so any integer is accepted with no range check.
		/// </summary>
		public int? ActiveMapProviderType
		{
			get
			{
				return activeMapProviderType;
			}
			set
			{
				activeMapProviderType = value;
			}
		}
	}
}
