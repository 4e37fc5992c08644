/*
 * Stores a date and time to the minute as five separate ints, with no seconds, no time zone and no
 * range checks. Values such as Hour 24 or Minute 75 are kept unchanged.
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

        /// <summary>
        /// The setter accepts any int, and nothing here says whether hours run 0 to 23 or 1 to 12.
        /// </summary>
        private int hour;

        /// <summary>
        /// There is no seconds field, so any precision finer than a minute cannot be expressed in
        /// this type.
        /// </summary>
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
