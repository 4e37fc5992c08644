// Stand-in for the host's Autodesk.Revit.DB.FamilyInstance and the MEP connector classes it
// reaches (MEPModel, ConnectorManager, ConnectorSet, Connector, MEPSystem, MEPSystemType).
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FamilyInstance : Element
    {
        public MEPModel MEPModel { get; internal set; }
        /// <summary>The instance's type; where it stands, as the model file gives it: transform="ox,oy,oz,angle" (feet, radians about Z).</summary>
        public FamilySymbol Symbol => Document?.GetElement(GetTypeId()) as FamilySymbol;
        public bool Invisible { get; internal set; }
        internal Transform transform = Transform.Identity;
        public Transform GetTransform() => new Transform(transform);
        internal override void Read(System.Xml.Linq.XElement x)
        {
            Invisible = (bool?)x.Attribute("invisible") ?? false;
            var t = Viewport.Numbers((string)x.Attribute("transform"), 4);
            double c = System.Math.Cos(t[3]), s = System.Math.Sin(t[3]);
            transform = new Transform { Origin = new XYZ(t[0], t[1], t[2]), BasisX = new XYZ(c, s, 0), BasisY = new XYZ(-s, c, 0) };
        }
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
