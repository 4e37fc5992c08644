/*
 * Carries one property definition for the RPC layer as settable data only: an ID, a type, a name,
 * dummy string and date values, and dropdown choices.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorProperty
    {
        public int PropertyDefinitionMasterID { get; set; }
        public PropertyTypeEnum PropertyType { get; set; }
        public string DummyString { get; set; }
        public DateTime? DummyDateTime { get; set; }
        public List<string> DropdownValues { get; set; }
        public string PropertyName { get; set; }
    }
}
