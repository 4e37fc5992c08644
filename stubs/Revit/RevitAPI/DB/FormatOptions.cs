// Part of the Revit stand-in: Autodesk.Revit.DB.FormatOptions, how a value is shown: the display
// unit it is converted to from the internal units (feet, radians) and the accuracy it is rounded to.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public class FormatOptions
    {
        public FormatOptions() { }
        public FormatOptions(DisplayUnitType displayUnits, double accuracy) { DisplayUnits = displayUnits; Accuracy = accuracy; }
        public DisplayUnitType DisplayUnits { get; set; } = DisplayUnitType.DUT_GENERAL;
        public double Accuracy { get; set; } = 0.01;
        public bool UseDefault { get; set; } = true;
        public bool UseDigitGrouping { get; set; }

        internal static double FromInternal(double value, DisplayUnitType unit)
        {
            switch (unit)
            {
                case DisplayUnitType.DUT_METERS: return value * 0.3048;
                case DisplayUnitType.DUT_CENTIMETERS: return value * 30.48;
                case DisplayUnitType.DUT_MILLIMETERS: return value * 304.8;
                case DisplayUnitType.DUT_SQUARE_METERS: return value * 0.3048 * 0.3048;
                case DisplayUnitType.DUT_CUBIC_METERS: return value * 0.3048 * 0.3048 * 0.3048;
                case DisplayUnitType.DUT_DECIMAL_DEGREES: return value * 180 / Math.PI;
                default: return value;
            }
        }

        /// <summary>The value in internal units shown in these options' unit, rounded to the accuracy.</summary>
        internal string Format(double value)
        {
            var shown = FromInternal(value, DisplayUnits);
            var decimals = Accuracy > 0 ? Math.Max(0, (int)Math.Ceiling(-Math.Log10(Accuracy) - 1e-9)) : 2;
            if (Accuracy > 0) shown = Math.Round(shown / Accuracy) * Accuracy;
            return shown.ToString((UseDigitGrouping ? "N" : "F") + decimals, CultureInfo.InvariantCulture);
        }
    }
}
