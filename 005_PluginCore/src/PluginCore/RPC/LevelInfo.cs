/*
 * Describes one building level: an external id, a name, an elevation as a double, and a flag for
 * 3D content. It also carries an optional default drawing id and a user type. All properties pass
 * values through to their fields unchanged.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class LevelInfo
	{
		private string externalId;

		private string name;

		private double elevation;

		private bool has3D;

		private string defaultDrawingExternalId;

		/// <summary>
		/// Holds the enum's zero value until a caller sets it.
		/// </summary>
		private LevelUserTypeEnum userType;

		public string ExternalID
		{
			get
			{
				return externalId;
			}
			set
			{
				externalId = value;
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

		public double Elevation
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

		public bool Has3D
		{
			get
			{
				return has3D;
			}
			set
			{
				has3D = value;
			}
		}

		/// <summary>
		/// Marked optional through DataMember IsRequired false, like UserType below; when unset it
		/// stays null.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string DefaultDrawingExternalID
		{
			get
			{
				return defaultDrawingExternalId;
			}
			set
			{
				defaultDrawingExternalId = value;
			}
		}

		[DataMember(IsRequired = false)]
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
