/*
 * Holds a single 2D markup point as float X and Y, both defaulting to 0.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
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
}
