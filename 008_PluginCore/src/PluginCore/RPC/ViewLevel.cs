/*
 * Describes one level: a name, an external ID, an optional elevation, the name and external ID of
 * a default drawing, and a user type from LevelUserTypeEnum. Values pass through plain properties
 * with no checks.
 */
using System.Runtime.InteropServices;
using PluginCore.RPC;


namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class ViewLevel
	{
		private string name;
		private string externalID;
		/// <summary>
		/// Nullable, so a level may carry no elevation at all, and readers must test HasValue
		/// before using it.
		/// </summary>
		private double? elevation;
		private string defaultDrawingName;
		private string defaultDrawingExternalID;
		/// <summary>
		/// Holds the enum's zero value until a caller sets it.
		/// </summary>
		private LevelUserTypeEnum userType;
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
		public string ExternalID
		{
			get
			{
				return externalID;
			}
			set
			{
				externalID = value;
			}
		}
		public double? Elevation
		{
			get
			{
				return elevation;
			}
			set
			{
				elevation = value;
			}
		}
		public string DefaultDrawingName
		{
			get
			{
				return defaultDrawingName;
			}
			set
			{
				defaultDrawingName = value;
			}
		}
		public string DefaultDrawingExternalID
		{
			get
			{
				return defaultDrawingExternalID;
			}
			set
			{
				defaultDrawingExternalID = value;
			}
		}
		public LevelUserTypeEnum UserType
		{
			get
			{
				return userType;
			}
			set
			{
				userType = value;
			}
		}
	}
}
