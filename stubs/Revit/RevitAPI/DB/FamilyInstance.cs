// Stand-in for the host's Autodesk.Revit.DB.FamilyInstance and the MEP connector classes it
// reaches (MEPModel, ConnectorManager, ConnectorSet, Connector, MEPSystem, MEPSystemType).
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FamilyInstance : Element
    {
        public MEPModel MEPModel { get; internal set; }
    }

    public class MEPModel
    {
        public ConnectorManager ConnectorManager { get; internal set; }
    }

    public class ConnectorManager
    {
        public ConnectorSet Connectors { get; } = new ConnectorSet();
    }

    public class ConnectorSet
    {
        internal readonly List<Connector> items = new List<Connector>();
        public int Size => items.Count;
        public ConnectorSetIterator ForwardIterator() => new ConnectorSetIterator(items);
    }

    public class ConnectorSetIterator
    {
        readonly IEnumerator<Connector> items;
        internal ConnectorSetIterator(List<Connector> items) { this.items = items.GetEnumerator(); }
        public bool MoveNext() => items.MoveNext();
        public object Current => items.Current;
    }

    public class Connector
    {
        public MEPSystem MEPSystem { get; internal set; }
    }

    public class MEPSystem : Element
    {
    }

    public class MEPSystemType : ElementType
    {
        public ElementId MaterialId { get; internal set; } = ElementId.InvalidElementId;
    }
}
