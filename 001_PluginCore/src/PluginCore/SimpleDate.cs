/*
 * Keeps a calendar date as three separate integers for year, month and day.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace PluginCore
{
    namespace RPC
    {
        // Used for specific date, ignores time
        [SuppressMessage("Microsoft.Performance", "CA1812")]
        [ComVisible(false)]
        public class SimpleDate
        {

            /// <summary>
            /// All parts start at 0 and the setters take any int, so a fresh instance reads 0/0/0
            /// and values such as month 13 pass through unchecked.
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
        }
    }
}
