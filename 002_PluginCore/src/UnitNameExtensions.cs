/// <summary>
/// Maps unit enums to display strings from StringResolver. For UnitType, Default, Metric and
/// Millimeters share one string, and each other listed unit has its own; AreaUnit covers square
/// meters and square feet. Any other value throws ArgumentOutOfRangeException in either method, so
/// a new enum member needs its own case.
/// </summary>
internal static class UnitNameExtensions
{
    public static string ToDisplayName(this UnitType unit)
    {
        switch (unit)
        {
            default:
                throw new System.ArgumentOutOfRangeException(nameof(unit));
            case UnitType.Default:
            case UnitType.Metric:
            case UnitType.Millimeters:
                return StringResolver.Decode(344111421);
            case UnitType.Centimeters:
                return StringResolver.Decode(344111403);
            case UnitType.Meters:
                return StringResolver.Decode(344111443);
            case UnitType.Feet:
                return StringResolver.Decode(344111450);
            case UnitType.Inches:
                return StringResolver.Decode(344111426);
            case UnitType.Points:
                return StringResolver.Decode(344111439);
        }
    }

    public static string ToDisplayName(this AreaUnit unit)
    {
        switch (unit)
        {
            case AreaUnit.SquareMeters:
                return StringResolver.Decode(344111477);
            case AreaUnit.SquareFeet:
                return StringResolver.Decode(344111484);
        }
        throw new System.ArgumentOutOfRangeException(nameof(unit));
    }
}
