using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// This class is used to send a date and time
    /// </summary>
    [ComVisible(false)]
    public class SimpleDateTime
    {
        /// <summary>
        /// No field is range-checked, so hour 25 or minute 60 is stored unchanged, and no time zone
        /// is carried.
        /// </summary>
        private int _year;
        private int _month;
        private int _day;
        /// <summary>
        /// A default-constructed instance has every field at zero, which is not a valid calendar
        /// date.
        /// </summary>
        private int _hour;
        private int _minute;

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
        /// <summary>
        /// The hour
        /// </summary>
        public int Hour { get { return _hour; } set { _hour = value; } }
        /// <summary>
        /// The minute
        /// </summary>
        public int Minute { get { return _minute; } set { _minute = value; } }
    }
}
