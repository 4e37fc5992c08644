/*
 * Stores one property value in several shapes at once: a stored string, a display string, optional
 * date and date-time parts and optional list selections, plus a master ID, a name and an instance
 * ID. The fields are independent, so nothing keeps DisplayValue in step with StoredValue or the
 * date fields. Name, StoredValue and DisplayValue start as empty strings, while InstanceID and the
 * date and list members start null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore
{
    namespace RPC
    {
        [SuppressMessage("Microsoft.Performance", "CA1812")]
        [ComVisible(false)]
        public class PropertyValue
        {
            /// <summary>
            /// MasterID starts at -1 rather than 0 until a caller sets it.
            /// </summary>
            private int masterID = -1;
            public int MasterID
            {
                get { return masterID; }
                set { masterID = value; }
            }

            private string name = String.Empty;
            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            private string storedValue = String.Empty;
            public string StoredValue
            {
                get { return storedValue; }
                set { storedValue = value; }
            }

            private string displayValue = String.Empty;
            public string DisplayValue
            {
                get { return displayValue; }
                set { displayValue = value; }
            }
            private SimpleDate dateValue = null;
            [DataMember(IsRequired = false)]
            public SimpleDate DateValue
            {
                get { return dateValue; }
                set { dateValue = value; }
            }

            private SimpleDateTime dateTimeValue = null;
            [DataMember(IsRequired = false)]
            public SimpleDateTime DateTimeValue
            {
                get { return dateTimeValue; }
                set { dateTimeValue = value; }
            }

            /// <summary>
            /// The getter returns the stored list itself, so adding items through it changes this
            /// object; it stays null until assigned.
            /// </summary>
            private List<string> listSelectionValues = null;

            [DataMember(IsRequired = false)]
            public List<string> ListSelectionValues
            {
                get { return listSelectionValues; }
                set { listSelectionValues = value; }
            }

            private string instanceID = null;

            [DataMember(IsRequired = false)]
            public string InstanceID
            {
                get { return instanceID; }
                set { instanceID = value; }
            }
        }
    }
}
