/*
 * Checks whether a string has content through StringChecks and wraps a value between two resource
 * strings.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class NonEmptyStringRule : ValidatorBase<string>
{
    private bool IsValidElementType(string dependentcyType)
    {
        return !StringChecks.IsNullOrEmpty(dependentcyType);
    }

    private static string Decorate(string value)
    {
        return ResourceStrings.Get(445911633) + value + ResourceStrings.Get(445911659);
    }
}
