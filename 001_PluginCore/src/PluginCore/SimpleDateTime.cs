/*
 * Keeps a date and time of day as five separate integers, from year down to minute, with no
 * seconds or time zone field.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace PluginCore
{
    namespace RPC
    {
        [SuppressMessage("Microsoft.Performance", "CA1812")]
        [ComVisible(false)]
        public class SimpleDateTime
        {

            /// <summary>
            /// Each part starts at 0 and no setter checks its range, so a new instance reads 0/0/0
            /// 00:00 and nothing stops hour 25 or minute 60 from being stored.
            /// </summary>
            private int year = 0;
            public int Year
            {
                get { return year; }
                set { year = value; }
            }

            private int month = 0;
            public int Month
            {
                get { return month; }
                set { month = value; }
            }

            private int day = 0;
            public int Day
            {
                get { return day; }
                set { day = value; }
            }

            private int hour = 0;
            public int Hour
            {
                get { return hour; }
                set { hour = value; }
            }

            private int minute = 0;
            public int Minute
            {
                get { return minute; }
                set { minute = value; }
            }
        }
    }
}
