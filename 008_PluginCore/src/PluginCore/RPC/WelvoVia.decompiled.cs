/*
 * Declares plain data classes for the RPC namespace: property definitions, settings, upload data,
 * a comment location with camera, clipping, coloring and component details, and notified users.
 * Each class keeps private backing fields behind public get/set pairs that store and return values
 * unchanged, with no validation, events or computed members. The classes link only by reference:
 * the upload data holds lists of columns, folders, files and package items, and the location model
 * holds lists of clipping planes, colorings and components. No property depends on another, so
 * they can be set in any order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
	/// <summary>
	/// ComVisible(false) keeps this class out of COM type exposure even when the assembly as a
	/// whole is COM-visible.
	/// </summary>
	[ComVisible(false)]
	public class PririLorProperty
	{
		private int propertyDefinitionMasterID;

		private PropertyTypeEnum propertyType;

		private string dummyString;

		/// <summary>
		/// Nullable, so "no date" can be told apart from any real date, and a new instance starts
		/// at null.
		/// </summary>
		private DateTime? dummyDateTime;

		/// <summary>
		/// No initializer, so on a new instance this is null until assigned, and calling Add on
		/// DropdownValues first throws NullReferenceException. The setter stores the caller's list
		/// reference, so later changes the caller makes to that list show through this property.
		/// The other list fields in this namespace behave the same way.
		/// </summary>
		private List<string> dropdownValues;

		private string propertyName;

		public int PropertyDefinitionMasterID
		{
			get
			{
				return propertyDefinitionMasterID;
			}
			set
			{
				propertyDefinitionMasterID = value;
			}
		}

		public PropertyTypeEnum PropertyType
		{
			get
			{
				return propertyType;
			}
			set
			{
				propertyType = value;
			}
		}

		public string DummyString
		{
			get
			{
				return dummyString;
			}
			set
			{
				dummyString = value;
			}
		}

		public DateTime? DummyDateTime
		{
			get
			{
				return dummyDateTime;
			}
			set
			{
				dummyDateTime = value;
			}
		}

		public List<string> DropdownValues
		{
			get
			{
				return dropdownValues;
			}
			set
			{
				dropdownValues = value;
			}
		}

		public string PropertyName
		{
			get
			{
				return propertyName;
			}
			set
			{
				propertyName = value;
			}
		}
	}
	[ComVisible(false)]
	public class PririLorSettings
	{
		/// <summary>
		/// Defaults to 0 on a new instance; nothing here checks that it refers to a real project.
		/// </summary>
		private int projectID;

		private bool hasBoxPage;

		private bool uploadAllHidden;

		private bool boxUploadRequired;

		private bool showUploadLogTextBox;

		private bool showPackages;

		private List<string> allowedDrawingExtension;

		private List<string> allowedModelExtension;

		public int ProjectID
		{
			get
			{
				return projectID;
			}
			set
			{
				projectID = value;
			}
		}

		public bool HasBoxPage
		{
			get
			{
				return hasBoxPage;
			}
			set
			{
				hasBoxPage = value;
			}
		}

		/// <summary>
		/// Backed by uploadAllHidden. A serializer that maps by property name uses this exact
		/// spelling, so renaming the property changes the serialized name.
		/// </summary>
		public bool UploadAllHiddden
		{
			get
			{
				return uploadAllHidden;
			}
			set
			{
				uploadAllHidden = value;
			}
		}

		public bool BoxUploadRequired
		{
			get
			{
				return boxUploadRequired;
			}
			set
			{
				boxUploadRequired = value;
			}
		}

		/// <summary>
		/// IsRequired = false lets a serializer that honors the attribute accept input without this
		/// member, leaving the field at its default of false.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool ShowUploadLogTextBox
		{
			get
			{
				return showUploadLogTextBox;
			}
			set
			{
				showUploadLogTextBox = value;
			}
		}

		[DataMember(IsRequired = false)]
		public bool ShowPackages
		{
			get
			{
				return showPackages;
			}
			set
			{
				showPackages = value;
			}
		}

		/// <summary>
		/// The lists are taken as given, with no check on case, leading dots or duplicates.
		/// </summary>
		public List<string> AllowedDrawingExtension
		{
			get
			{
				return allowedDrawingExtension;
			}
			set
			{
				allowedDrawingExtension = value;
			}
		}

		public List<string> AllowedModelExtension
		{
			get
			{
				return allowedModelExtension;
			}
			set
			{
				allowedModelExtension = value;
			}
		}
	}
	[ComVisible(false)]
	public class PririLorUploadData
	{
		private List<PririLorColumn> columns;

		private List<PririLorFolder> folders;

		private List<PririLorFile> files;

		private bool showStatusColumn;

		/// <summary>
		/// With no initializer this stays null when a payload leaves it out, so readers should
		/// check for null before iterating.
		/// </summary>
		private List<PririLorPackageUploadItem> packageUploadItems;

		private bool packageRequired;

		public List<PririLorColumn> Columns
		{
			get
			{
				return columns;
			}
			set
			{
				columns = value;
			}
		}

		public List<PririLorFolder> Folders
		{
			get
			{
				return folders;
			}
			set
			{
				folders = value;
			}
		}

		public List<PririLorFile> Files
		{
			get
			{
				return files;
			}
			set
			{
				files = value;
			}
		}

		/// <summary>
		/// Optional like ShowUploadLogTextBox, so an absent value reads as false.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool ShowStatusColumn
		{
			get
			{
				return showStatusColumn;
			}
			set
			{
				showStatusColumn = value;
			}
		}

		[DataMember(IsRequired = false)]
		public List<PririLorPackageUploadItem> PackageUploadItems
		{
			get
			{
				return packageUploadItems;
			}
			set
			{
				packageUploadItems = value;
			}
		}

		/// <summary>
		/// If the attribute is honored, missing input leaves this at false.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool PackageRequired
		{
			get
			{
				return packageRequired;
			}
			set
			{
				packageRequired = value;
			}
		}
	}
	/// <summary>
	/// Bundles a camera pose (view point, direction, up vector, field of view, aspect ratio, scale
	/// and projection type) with clipping, selection, coloring and peeling lists for one saved
	/// view.
	/// </summary>
	[ComVisible(false)]
	public class BoxCommentLocationModel
	{
		private ViewLocationState locationState;

		private string guid;

		private PostLocationImage snapshot;

		private string snapshotCachePath;

		/// <summary>
		/// Nullable, so an unset index reads as null rather than 0, which stays a valid value.
		/// </summary>
		private int? index;

		private Vector3D viewPoint;

		private Vector3D direction;

		private Vector3D upVector;

		/// <summary>
		/// Nullable, unlike fieldOfView, so a missing aspect ratio stays distinguishable from a
		/// real value.
		/// </summary>
		private double? aspectRatio;

		/// <summary>
		/// Not nullable, so an instance that was never set reports 0.0, and that cannot be told
		/// apart from an explicit zero.
		/// </summary>
		private double fieldOfView;

		/// <summary>
		/// Nullable like aspectRatio: null means no scale was supplied.
		/// </summary>
		private double? viewToWorldScale;

		private CameraProjectionTypeEnum cameraProjectionType;

		private List<BoxCommentLocationModelClippingPlane> clippingPlanes;

		private List<BoxCommentLocationModelComponent> selectedElements;

		private List<BoxCommentLocationModelColoring> colorMappings;

		private List<BoxCommentLocationModelComponent> peelingElements;

		/// <summary>
		/// Defaults to false when never set.
		/// </summary>
		private bool elementsDefaultHidden;

		private string excessiveBCFComponentsMessage;

		/// <summary>
		/// Both building IDs are nullable, so either can be absent on its own.
		/// </summary>
		private int? buildingID;

		private int? buildingBaseID;

		public ViewLocationState LocationState
		{
			get
			{
				return locationState;
			}
			set
			{
				locationState = value;
			}
		}

		public string Guid
		{
			get
			{
				return guid;
			}
			set
			{
				guid = value;
			}
		}

		public PostLocationImage Snapshot
		{
			get
			{
				return snapshot;
			}
			set
			{
				snapshot = value;
			}
		}

		public string SnapshotCachePath
		{
			get
			{
				return snapshotCachePath;
			}
			set
			{
				snapshotCachePath = value;
			}
		}

		public int? Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		public Vector3D ViewPoint
		{
			get
			{
				return viewPoint;
			}
			set
			{
				viewPoint = value;
			}
		}

		public Vector3D Direction
		{
			get
			{
				return direction;
			}
			set
			{
				direction = value;
			}
		}

		public Vector3D UpVector
		{
			get
			{
				return upVector;
			}
			set
			{
				upVector = value;
			}
		}

		/// <summary>
		/// Marked optional, and as a double? it stays null when missing from the input.
		/// </summary>
		[DataMember(IsRequired = false)]
		public double? AspectRatio
		{
			get
			{
				return aspectRatio;
			}
			set
			{
				aspectRatio = value;
			}
		}

		public double FieldOfView
		{
			get
			{
				return fieldOfView;
			}
			set
			{
				fieldOfView = value;
			}
		}

		public double? ViewToWorldScale
		{
			get
			{
				return viewToWorldScale;
			}
			set
			{
				viewToWorldScale = value;
			}
		}

		public CameraProjectionTypeEnum CameraProjectionType
		{
			get
			{
				return cameraProjectionType;
			}
			set
			{
				cameraProjectionType = value;
			}
		}

		public List<BoxCommentLocationModelClippingPlane> ClippingPlanes
		{
			get
			{
				return clippingPlanes;
			}
			set
			{
				clippingPlanes = value;
			}
		}

		public List<BoxCommentLocationModelComponent> SelectedElements
		{
			get
			{
				return selectedElements;
			}
			set
			{
				selectedElements = value;
			}
		}

		public List<BoxCommentLocationModelColoring> ColorMappings
		{
			get
			{
				return colorMappings;
			}
			set
			{
				colorMappings = value;
			}
		}

		public List<BoxCommentLocationModelComponent> PeelingElements
		{
			get
			{
				return peelingElements;
			}
			set
			{
				peelingElements = value;
			}
		}

		public bool ElementsDefaultHidden
		{
			get
			{
				return elementsDefaultHidden;
			}
			set
			{
				elementsDefaultHidden = value;
			}
		}

		public string ExcessiveBCFComponentsMessage
		{
			get
			{
				return excessiveBCFComponentsMessage;
			}
			set
			{
				excessiveBCFComponentsMessage = value;
			}
		}

		public int? BuildingID
		{
			get
			{
				return buildingID;
			}
			set
			{
				buildingID = value;
			}
		}

		public int? BuildingBaseID
		{
			get
			{
				return buildingBaseID;
			}
			set
			{
				buildingBaseID = value;
			}
		}
	}
	/// <summary>
	/// Pairs a location with a direction, each stored as given; nothing here normalizes the
	/// direction.
	/// </summary>
	[ComVisible(false)]
	public class BoxCommentLocationModelClippingPlane
	{
		private Vector3D location;

		private Vector3D direction;

		public Vector3D Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}

		public Vector3D Direction
		{
			get
			{
				return direction;
			}
			set
			{
				direction = value;
			}
		}
	}
	[ComVisible(false)]
	public class BoxCommentLocationModelColoring
	{
		private string authoringToolID;

		private string ifcGuid;

		/// <summary>
		/// Stored as a raw string with no format check.
		/// </summary>
		private string color;

		/// <summary>
		/// Only this member carries the optional marker; IfcGuid and Color have no attribute.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string AuthoringToolID
		{
			get
			{
				return authoringToolID;
			}
			set
			{
				authoringToolID = value;
			}
		}

		public string IfcGuid
		{
			get
			{
				return ifcGuid;
			}
			set
			{
				ifcGuid = value;
			}
		}

		public string Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}
	}
	[ComVisible(false)]
	public class BoxCommentLocationModelComponent
	{
		private string authoringToolID;

		private string ifcGuid;

		private string uniqueID;

		/// <summary>
		/// Optional, as in the coloring class, while IfcGuid and UniqueID carry no attribute.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string AuthoringToolID
		{
			get
			{
				return authoringToolID;
			}
			set
			{
				authoringToolID = value;
			}
		}

		public string IfcGuid
		{
			get
			{
				return ifcGuid;
			}
			set
			{
				ifcGuid = value;
			}
		}

		public string UniqueID
		{
			get
			{
				return uniqueID;
			}
			set
			{
				uniqueID = value;
			}
		}
	}
	[ComVisible(false)]
	public class BoxCommentNotifiedUser
	{
		/// <summary>
		/// A plain int, so an unset instance reports 0.
		/// </summary>
		private int siteUserID;

		private string name;

		private string company;

		/// <summary>
		/// Kept as given, with no format validation.
		/// </summary>
		private string email;

		public int SiteUserID
		{
			get
			{
				return siteUserID;
			}
			set
			{
				siteUserID = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string Company
		{
			get
			{
				return company;
			}
			set
			{
				company = value;
			}
		}

		public string Email
		{
			get
			{
				return email;
			}
			set
			{
				email = value;
			}
		}
	}
}
