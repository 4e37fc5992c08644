/*
 * Holds a calendar date as three separate integers with no time part.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class SimpleDate
    {
        /// <summary>
        /// None of these fields is range-checked, so month 13 or day 0 is accepted. A fresh
        /// instance reads 0, 0, 0.
        /// </summary>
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
    }
}
