/*
 * A mutable three-component vector of doubles used for a drawing's origin and axes; the components
 * default to zero and have no range checks.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class DrawingInfoVec3
	{
		private double x;

		private double y;

		private double z;

		public double X
		{
			get
			{
				return this.x;
			}
			set
			{
				this.x = value;
			}
		}

		public double Y
		{
			get
			{
				return this.y;
			}
			set
			{
				this.y = value;
			}
		}

		public double Z
		{
			get
			{
				return this.z;
			}
			set
			{
				this.z = value;
			}
		}
	}
}
