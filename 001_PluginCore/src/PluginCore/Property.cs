/*
 * Bundles one property's value with its view definition and a selected enumeration item. The three
 * references are independent fields with no link kept between them, so setting one leaves the
 * others as they were.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace PluginCore
{
    namespace RPC
    {
        [SuppressMessage("Microsoft.Performance", "CA1812")]
        [ComVisible(false)]
        public class Property
        {
            /// <summary>
            /// Value starts null, so readers must check it before use.
            /// </summary>
            private PropertyValue myValue = null;

            public PropertyValue Value
            {
                get { return myValue; }
                set { myValue = value; }
            }

            private ViewPropertyDefinition myDefinition;

            public ViewPropertyDefinition Definition
            {
                get { return myDefinition; }
                set { myDefinition = value; }
            }

            private EnumerationItem mySelectedEnumerationItem;

            public EnumerationItem SelectedEnumerationItem
            {
                get { return mySelectedEnumerationItem; }
                set { mySelectedEnumerationItem = value; }
            }
        }
    }
}
