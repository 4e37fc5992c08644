// Stand-in for the host's Autodesk.Revit.DB.Units.
namespace Autodesk.Revit.DB
{
    public enum UnitSystem { Metric, Imperial }

    public class Units
    {
        public Units(UnitSystem system) { UnitSystem = system; }
        public UnitSystem UnitSystem { get; }
    
        /// <summary>The document's display format for values of the unit type.</summary>
        public FormatOptions GetFormatOptions(UnitType unitType)
        {
            bool metric = UnitSystem == UnitSystem.Metric;
            switch (unitType)
            {
                case UnitType.UT_Length: return new FormatOptions(metric ? DisplayUnitType.DUT_MILLIMETERS : DisplayUnitType.DUT_DECIMAL_FEET, metric ? 1 : 0.01);
                case UnitType.UT_Area: return new FormatOptions(metric ? DisplayUnitType.DUT_SQUARE_METERS : DisplayUnitType.DUT_SQUARE_FEET, 0.01);
                case UnitType.UT_Volume: return new FormatOptions(metric ? DisplayUnitType.DUT_CUBIC_METERS : DisplayUnitType.DUT_CUBIC_FEET, 0.01);
                case UnitType.UT_Angle: return new FormatOptions(DisplayUnitType.DUT_DECIMAL_DEGREES, 0.01);
                default: return new FormatOptions(DisplayUnitType.DUT_GENERAL, 0.01);
            }
        }
    }
}
