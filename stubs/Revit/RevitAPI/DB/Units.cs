// Stand-in for the host's Autodesk.Revit.DB.Units.
namespace Autodesk.Revit.DB
{
    public enum UnitSystem { Metric, Imperial }

    public class Units
    {
        public Units(UnitSystem system) { UnitSystem = system; }
        public UnitSystem UnitSystem { get; }
    }
}
