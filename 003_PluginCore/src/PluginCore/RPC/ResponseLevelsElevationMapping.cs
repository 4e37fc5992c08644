/*
 * Pairs an elevation, stored as a double, with an external string ID; both are plain settable
 * properties with no unit or range checks.
 */
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class ResponseLevelsElevationMapping
	{
		private double elevation;

		private string externalID;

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
	}
}
