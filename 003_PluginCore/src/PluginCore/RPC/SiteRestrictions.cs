/*
 * Reports per-site limits and usage: maximum and used counts for building polygons and drawings,
 * plus three feature flags. Each count is a separate int, and the class itself does not compare a
 * used count against its maximum or keep it from going over.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class SiteRestrictions
	{
		private int maxBuildingPolygons;

		private int usedBuildingPolygons;

		private int maxDrawings;

		private int usedDrawings;

		private bool hasElements;

		private bool surroundings;

		private bool levelsAllowed;

		public int MaxBuildingPolygons
		{
			get
			{
				return maxBuildingPolygons;
			}
			set
			{
				maxBuildingPolygons = value;
			}
		}

		public int UsedBuildingPolygons
		{
			get
			{
				return usedBuildingPolygons;
			}
			set
			{
				usedBuildingPolygons = value;
			}
		}

		public int MaxDrawings
		{
			get
			{
				return maxDrawings;
			}
			set
			{
				maxDrawings = value;
			}
		}

		public int UsedDrawings
		{
			get
			{
				return usedDrawings;
			}
			set
			{
				usedDrawings = value;
			}
		}

		public bool HasElements
		{
			get
			{
				return hasElements;
			}
			set
			{
				hasElements = value;
			}
		}

		public bool Surroundings
		{
			get
			{
				return surroundings;
			}
			set
			{
				surroundings = value;
			}
		}

		/// <summary>
		/// Optional for data-contract serializers; when absent the bool keeps its default of false,
		/// so levels read as not allowed.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool LevelsAllowed
		{
			get
			{
				return levelsAllowed;
			}
			set
			{
				levelsAllowed = value;
			}
		}
	}
}
