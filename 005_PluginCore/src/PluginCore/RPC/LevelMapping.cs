/*
 * Groups a list of view levels with a list of elevation mappings. Both lists stay null until
 * assigned, so readers must handle null.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class LevelMapping
	{
		private List<ViewLevel> levels;

		private List<ResponseLevelsElevationMapping> elevationMappings;

		public List<ViewLevel> Levels
		{
			get
			{
				return levels;
			}
			set
			{
				levels = value;
			}
		}

		public List<ResponseLevelsElevationMapping> ElevationMappings
		{
			get
			{
				return elevationMappings;
			}
			set
			{
				elevationMappings = value;
			}
		}
	}
}
