// Part of the Revit stand-in: parameter bindings (Binding, ElementBinding, InstanceBinding, TypeBinding,
// BindingMap and its iterator). Binding a definition to categories gives every element of those
// categories (instance binding: the elements; type binding: their types) a parameter of that name,
// type and GUID, empty until set; the map then holds the project's own definition under that name.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class Binding
    {
    }

    public abstract class ElementBinding : Binding
    {
        internal ElementBinding(CategorySet categories) { Categories = categories; }
        public CategorySet Categories { get; set; }
    }

    public class InstanceBinding : ElementBinding
    {
        internal InstanceBinding(CategorySet categories) : base(categories) { }
    }

    public class TypeBinding : ElementBinding
    {
        internal TypeBinding(CategorySet categories) : base(categories) { }
    }

    public class DefinitionBindingMapIterator
    {
        readonly List<KeyValuePair<Definition, Binding>> entries;
        int index = -1;
        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, Binding>> entries) { this.entries = entries; }
        public bool MoveNext() => ++index < entries.Count;
        public void Reset() => index = -1;
        public Definition Key => entries[index].Key;
        public object Current => entries[index].Value;
    }

    public class BindingMap : IEnumerable
    {
        readonly Document document;
        readonly List<KeyValuePair<Definition, Binding>> entries = new List<KeyValuePair<Definition, Binding>>();
        internal BindingMap(Document document) { this.document = document; }

        public int Size => entries.Count;
        public bool IsEmpty => entries.Count == 0;
        public bool Contains(Definition key) => IndexOf(key) >= 0;
        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(entries.ToList());
        public IEnumerator GetEnumerator() => entries.Select(e => e.Value).GetEnumerator();

        int IndexOf(Definition key) => entries.FindIndex(e => e.Key == key || e.Key.Name == key.Name);

        public bool Insert(Definition key, Binding item) => Insert(key, item, BuiltInParameterGroup.PG_DATA);

        /// <summary>Binds a definition not bound yet; false when one of its name is.</summary>
        public bool Insert(Definition key, Binding item, BuiltInParameterGroup parameterGroup)
        {
            if (Contains(key)) return false;
            var bound = new InternalDefinition(key.Name, BuiltInParameter.INVALID)
            {
                ParameterType = key.ParameterType,
                ParameterGroup = parameterGroup,
                Visible = (key as ExternalDefinition)?.Visible ?? true,
                Guid = (key as ExternalDefinition)?.GUID ?? System.Guid.Empty,
            };
            entries.Add(new KeyValuePair<Definition, Binding>(bound, item));
            Apply(bound, item);
            return true;
        }

        /// <summary>Replaces the binding of a bound definition; false when it is not bound.</summary>
        public bool ReInsert(Definition key, Binding item)
        {
            int i = IndexOf(key);
            if (i < 0) return false;
            var bound = (InternalDefinition)entries[i].Key;
            entries[i] = new KeyValuePair<Definition, Binding>(bound, item);
            Apply(bound, item);
            return true;
        }

        public bool Remove(Definition key)
        {
            int i = IndexOf(key);
            if (i < 0) return false;
            var bound = entries[i].Key;
            entries.RemoveAt(i);
            foreach (var e in document.AllElements) e.parameters.RemoveAll(p => p.Definition == bound);
            return true;
        }

        /// <summary>Gives the parameter to each element of the bound categories that lacks it.</summary>
        void Apply(InternalDefinition bound, Binding item)
        {
            foreach (var e in document.AllElements.ToList()) Apply(bound, (ElementBinding)item, e);
        }

        /// <summary>Gives a new element the parameters its category is bound to.</summary>
        internal void Apply(Element e)
        {
            foreach (var entry in entries) Apply((InternalDefinition)entry.Key, (ElementBinding)entry.Value, e);
        }

        static void Apply(InternalDefinition bound, ElementBinding binding, Element e)
        {
            if (e.Category != null && binding.Categories.Contains(e.Category) && (e is ElementType) == (binding is TypeBinding) && !e.parameters.Any(p => p.Definition == bound))
                e.parameters.Add(new Parameter(e, bound));
        }
    }
}
