/*
 * Holds a date and time down to the minute as five plain ints; there is no seconds or time-zone
 * field, and no value is range-checked.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class SimpleDateTime
    {
        private int _year;
        private int _month;
        private int _day;
        private int _hour;
        private int _minute;

        public int Year { get { return _year; } set { _year = value; } }
        public int Month { get { return _month; } set { _month = value; } }
        public int Day { get { return _day; } set { _day = value; } }
        public int Hour { get { return _hour; } set { _hour = value; } }
        public int Minute { get { return _minute; } set { _minute = value; } }
    }
}
