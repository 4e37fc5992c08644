/*
 * Stores a calendar date as three separate ints with no range checks, so values such as Month 13
 * or Day 31 in February are held as given.
 */
using System.Runtime.InteropServices;



namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class SimpleDate
    {
        /// <summary>
        /// Defaults to 0, as do month and day, so an unset instance is not a real date.
        /// </summary>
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
