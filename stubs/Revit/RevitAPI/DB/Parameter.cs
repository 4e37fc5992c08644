// Stand-in for the host's Autodesk.Revit.DB.Parameter, Definition and ParameterSet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public enum StorageType { None, Integer, Double, String, ElementId }

    public class Definition
    {
        internal Definition(string name) { Name = name; }
        public string Name { get; }
    
        public ParameterType ParameterType { get; internal set; }
        public BuiltInParameterGroup ParameterGroup { get; internal set; } = BuiltInParameterGroup.INVALID;
        public UnitType UnitType =>
            ParameterType == ParameterType.Length ? UnitType.UT_Length : ParameterType == ParameterType.Area ? UnitType.UT_Area
            : ParameterType == ParameterType.Volume ? UnitType.UT_Volume : ParameterType == ParameterType.Angle ? UnitType.UT_Angle
            : ParameterType == ParameterType.Number ? UnitType.UT_Number : UnitType.UT_Undefined;
        internal static ParameterType Default(StorageType type) =>
            type == StorageType.String ? ParameterType.Text : type == StorageType.Integer ? ParameterType.Integer : type == StorageType.Double ? ParameterType.Number : ParameterType.Invalid;
    }

    public class InternalDefinition : Definition
    {
        internal InternalDefinition(string name, BuiltInParameter builtIn) : base(name) { BuiltInParameter = builtIn; }
        public BuiltInParameter BuiltInParameter { get; }
    
        public bool Visible { get; internal set; } = true;
        public bool IsValidObject => true;
        public bool VariesAcrossGroups { get; private set; }
        public void SetAllowVaryBetweenGroups(Document document, bool allowVaryBetweenGroups) => VariesAcrossGroups = allowVaryBetweenGroups;
        internal System.Guid Guid { get; set; }
    }

    public class Parameter
    {
        object value;

        internal Parameter(Element owner, string name, StorageType type, object value, BuiltInParameter builtIn)
        {
            Element = owner;
            Definition = new InternalDefinition(name, builtIn) { ParameterType = Definition.Default(type) };
            StorageType = type;
            BuiltIn = builtIn;
            this.value = value;
        }

        internal BuiltInParameter BuiltIn { get; }
        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public Guid GUID { get; internal set; }
        public bool IsShared => GUID != Guid.Empty;
        public bool IsReadOnly { get; internal set; }
        public bool HasValue => value != null;
        public ElementId Id => new ElementId((int)BuiltIn);

        public string AsString() => StorageType == StorageType.String ? (string)value : null;
        public double AsDouble() => StorageType == StorageType.Double && value != null ? (double)value : 0.0;
        public int AsInteger() => StorageType == StorageType.Integer && value != null ? (int)value : 0;
        public ElementId AsElementId() => StorageType == StorageType.ElementId ? (ElementId)value ?? ElementId.InvalidElementId : ElementId.InvalidElementId;

        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double: return AsDouble().ToString(CultureInfo.InvariantCulture);
                case StorageType.Integer: return AsInteger().ToString(CultureInfo.InvariantCulture);
                case StorageType.ElementId: return Element?.Document?.GetElement(AsElementId())?.Name;
                default: return AsString();
            }
        }

        public bool Set(string v) { if (StorageType != StorageType.String || IsReadOnly) return false; value = v; return true; }
        public bool Set(double v) { if (StorageType != StorageType.Double || IsReadOnly) return false; value = v; return true; }
        public bool Set(int v) { if (StorageType != StorageType.Integer || IsReadOnly) return false; value = v; return true; }
        public bool Set(ElementId v) { if (StorageType != StorageType.ElementId || IsReadOnly) return false; value = v; return true; }
    
        /// <summary>The unit a double value is shown in, after the document's units; other values have none.</summary>
        public DisplayUnitType DisplayUnitType
        {
            get
            {
                if (StorageType != StorageType.Double)
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter has no display unit.");
                return (Element?.Document?.GetUnits() ?? new Units(UnitSystem.Metric)).GetFormatOptions(Definition.UnitType).DisplayUnits;
            }
        }

        public string AsValueString(FormatOptions formatOptions) => StorageType == StorageType.Double ? formatOptions.Format(AsDouble()) : AsValueString();
        /// <summary>An empty parameter of a bound definition, its storage following the definition's type.</summary>
        internal Parameter(Element owner, InternalDefinition definition)
        {
            Element = owner;
            Definition = definition;
            StorageType = definition.ParameterType == ParameterType.Text || definition.ParameterType == ParameterType.URL ? StorageType.String
                : definition.ParameterType == ParameterType.Integer || definition.ParameterType == ParameterType.YesNo ? StorageType.Integer
                : definition.ParameterType == ParameterType.Material ? StorageType.ElementId
                : StorageType.Double;
            BuiltIn = BuiltInParameter.INVALID;
            GUID = definition.Guid;
        }
        internal Parameter CopyTo(Element owner) => new Parameter(owner, Definition.Name, StorageType, value, BuiltIn) { GUID = GUID, IsReadOnly = IsReadOnly };
    }

    public class ParameterSet : IEnumerable
    {
        readonly List<Parameter> items;
        internal ParameterSet(List<Parameter> items) { this.items = items; }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class ParameterMap
    {
        readonly List<Parameter> parameters;
        internal ParameterMap(List<Parameter> parameters) { this.parameters = parameters; }
        public bool Contains(string name) => parameters.Exists(p => p.Definition.Name == name);
        public Parameter this[string name] => parameters.Find(p => p.Definition.Name == name);
        public ParameterMapIterator ForwardIterator() => new ParameterMapIterator(parameters);
        public IEnumerator GetEnumerator() => parameters.GetEnumerator();
    }
}

namespace Autodesk.Revit.DB
{
    public class ParameterMapIterator
    {
        readonly List<Parameter> parameters;
        int index = -1;
        internal ParameterMapIterator(List<Parameter> parameters) { this.parameters = parameters; }
        public bool MoveNext() => ++index < parameters.Count;
        public string Key => parameters[index].Definition.Name;
        public object Current => parameters[index];
    }
}
