/*
 * Holds a calendar date as three plain ints with no range checks, so a month of 13 or a day of 0
 * is stored unchanged.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class SimpleDate
    {
        private int _year;
        private int _month;
        private int _day;

        public int Year { get { return _year; } set { _year = value; } }
        public int Month { get { return _month; } set { _month = value; } }
        public int Day { get { return _day; } set { _day = value; } }
    }
}
