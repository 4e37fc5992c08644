using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// A type used to store a date and time value of an element property.
    /// </summary>
    [ComVisible(false)]
    public class SimpleDateTime
    {
        /// <summary>
        /// Get or Set the Year of the date value.
        /// </summary>
        public Int32 Year
        {
            // No range checks on any field; unset members read as 0.
            get;
            set;
        }

        /// <summary>
        /// Get or Set the Month of the date value.
        /// </summary>
        public Int32 Month
        {
            get;
            set;
        }

        /// <summary>
        /// Get or Set the Day of the date value.
        /// </summary>
        public Int32 Day
        {
            get;
            set;
        }

        /// <summary>
        /// Get or Set the hour value
        /// </summary>
        public Int32 Hour
        {
            // Only hour and minute are kept, so seconds and time zone are not carried.
            get;
            set;
        }

        /// <summary>
        /// Get or Set the minute value
        /// </summary>
        public Int32 Minute
        {
            get;
            set;
        }
    }
}
