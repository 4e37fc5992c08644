/*
 * Holds a three-component double vector as a mutable reference type, which DrawingInfo uses for
 * its origin and its U and V vectors. The components default to 0.
 */
namespace PluginCore.RPC
{
	[global::System.Runtime.InteropServices.ComVisible(false)]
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
