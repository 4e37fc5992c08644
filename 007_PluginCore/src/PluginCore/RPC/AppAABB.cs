/*
 * Holds an axis-aligned box as six independent doubles, a minimum and a maximum for each axis,
 * exposed as plain get/set properties. Setters store values unchanged, with no ordering check
 * between a minimum and its maximum. A new instance has all six values at zero.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{

	[ComVisible(false)]
	public class AppAABB
	{
		private double _XMin;

		private double _XMax;

		private double _YMin;

		private double _YMax;

		private double _ZMin;

		private double _ZMax;

		public double XMin
		{
			get
			{
				return this._XMin;
			}
			set
			{
				this._XMin = value;
			}
		}

		public double XMax
		{
			get
			{
				return this._XMax;
			}
			set
			{
				this._XMax = value;
			}
		}

		public double YMin
		{
			get
			{
				return this._YMin;
			}
			set
			{
				this._YMin = value;
			}
		}

		public double YMax
		{
			get
			{
				return this._YMax;
			}
			set
			{
				this._YMax = value;
			}
		}

		public double ZMin
		{
			get
			{
				return this._ZMin;
			}
			set
			{
				this._ZMin = value;
			}
		}

		public double ZMax
		{
			get
			{
				return this._ZMax;
			}
			set
			{
				this._ZMax = value;
			}
		}

	}
}
