/*
 * Groups a list of view levels with a list of elevation mappings; both lists start null and are
 * only replaced whole through their setters, never created here.
 */
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CalbedexDocProxy;

namespace PluginCore.RPC;

[ComVisible(false)]
public class LevelMapping
{
	private List<ViewLevel> levels;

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

	private List<ResponseLevelsElevationMapping> elevationMappings;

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
