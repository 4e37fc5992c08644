/*
 * Holds a date plus hour and minute as separate integers. It has no seconds or time-zone field.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class SimpleDateTime
    {
        private int year;

        public int Year
        {
            get { return year; }
            set { year = value; }
        }

        private int month;

        public int Month
        {
            get { return month; }
            set { month = value; }
        }

        private int day;

        public int Day
        {
            get { return day; }
            set { day = value; }
        }

        /// <summary>
        /// Hour and minute take any int. A fresh instance reads 0:00 on year 0, month 0, day 0.
        /// </summary>
        private int hour;

        public int Hour
        {
            get { return hour; }
            set { hour = value; }
        }

        private int minute;

        public int Minute
        {
            get { return minute; }
            set { minute = value; }
        }
    }
}
