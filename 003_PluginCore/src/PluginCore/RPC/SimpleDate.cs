/*
 * Stores a date as three separate ints with no validation, so a Month of 13 or a Day of 0 is held
 * as given rather than rejected or normalized.
 */
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class SimpleDate
	{
		private int year;

		private int month;

		private int day;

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
	}
}
