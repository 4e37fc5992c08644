using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// This is used to send dates without the time
    /// </summary>
    [ComVisible(false)]
    public class SimpleDate
    {
        /// <summary>
        /// Year, Month and Day are plain ints with no range checks, so an impossible date such as
        /// month 13 or day 0 is stored as given.
        /// </summary>
        private int _year;
        private int _month;
        private int _day;

        /// <summary>
        /// The year
        /// </summary>
        public int Year { get { return _year; } set { _year = value; } }
        /// <summary>
        /// The month
        /// </summary>
        public int Month { get { return _month; } set { _month = value; } }
        /// <summary>
        /// The day
        /// </summary>
        public int Day { get { return _day; } set { _day = value; } }
    }
}
