/*
 * Stores a date and time to the minute as five separate ints with no seconds, time zone or range
 * checks. A new instance has every field at 0, which is not a valid calendar date, so each part
 * must be set to represent a real moment.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class SimpleDateTime
	{
		private int year;

		private int month;

		private int day;

		private int hour;

		private int minute;

		public int Year
		{
			get
			{
				return year;
			}
			set
			{
				year = value;
			}
		}

		public int Month
		{
			get
			{
				return month;
			}
			set
			{
				month = value;
			}
		}

		public int Day
		{
			get
			{
				return day;
			}
			set
			{
				day = value;
			}
		}

		public int Hour
		{
			get
			{
				return hour;
			}
			set
			{
				hour = value;
			}
		}

		public int Minute
		{
			get
			{
				return minute;
			}
			set
			{
				minute = value;
			}
		}
	}
}
