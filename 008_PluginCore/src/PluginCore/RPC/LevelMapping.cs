/*
 * Groups a list of view levels with a list of elevation mappings. Both lists are null until
 * assigned, and the setters store the caller's list itself.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class LevelMapping
{
	private List<ViewLevel> _Levels;

	private List<ResponseLevelsElevationMapping> _ElevationMappings;

	public List<ViewLevel> Levels
	{
		get
		{
			return _Levels;
		}
		set
		{
			_Levels = value;
		}
	}

	public List<ResponseLevelsElevationMapping> ElevationMappings
	{
		get
		{
			return _ElevationMappings;
		}
		set
		{
			_ElevationMappings = value;
		}
	}
}
