// Part of the Revit stand-in: the enums that describe a parameter: ParameterType, UnitType,
// DisplayUnitType and BuiltInParameterGroup (the members the add-in names, in the host's order).
namespace Autodesk.Revit.DB
{
    public enum ParameterType
    {
        Invalid = 0, Text, Integer, Number, Length, Area, Volume, Angle, URL, Material, YesNo,
        Force, LinearForce, AreaForce, Moment,
    }

    public enum UnitType
    {
        UT_Undefined = -2, UT_Custom = -1, UT_Length = 0, UT_Area, UT_Volume, UT_Angle, UT_Number,
    }

    public enum DisplayUnitType
    {
        DUT_UNDEFINED = -2, DUT_CUSTOM = -1, DUT_METERS = 0, DUT_CENTIMETERS, DUT_MILLIMETERS, DUT_DECIMAL_FEET,
        DUT_SQUARE_FEET = 6, DUT_SQUARE_METERS = 12, DUT_CUBIC_FEET = 13, DUT_CUBIC_METERS = 16, DUT_DECIMAL_DEGREES = 21, DUT_GENERAL = 25,
    }

    public enum BuiltInParameterGroup
    {
        INVALID = -1, PG_DATA = -5000100, PG_IDENTITY_DATA = -5000101,
    }
}
