/*
 * Stores one two-dimensional markup point as single-precision X and Y values, both defaulting to
 * 0.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class MarkupCoordinate
{
	private float x;

	private float y;

	public float X
	{
		get
		{
			return x;
		}
		set
		{
			x = value;
		}
	}

	public float Y
	{
		get
		{
			return y;
		}
		set
		{
			y = value;
		}
	}
}
