/*
 * Bundles two strings into one mutable value type that is copied on assignment.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Xml.Linq;

public struct StringPair {
    public string First;
    public string Second;

    public StringPair(string first, string second) {
        this.First = first;
        this.Second = second;
    }
}
