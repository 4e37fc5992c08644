using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// A type used to store a date value (Date only) of an element property.
    /// </summary>
    [ComVisible(false)]
    public class SimpleDate
    {
        /// <summary>
        /// Get or Set the Year of the date value.
        /// </summary>
        public Int32 Year
        {
            // Plain ints with no range checks, so invalid dates such as month 13 are not rejected
            // here.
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
            // Unset fields read as 0, which is not a valid calendar day or month.
            get;
            set;
        }
    }
}
