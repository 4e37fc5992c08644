using System;

/// <summary>
/// The missing half of the partial class: the exception RequireOrThrow raises.
/// </summary>
public static partial class ValidationHelpers
{
    public sealed class ValidationException2 : Exception
    {
        public ValidationException2(string message) : base(message)
        {
        }
    }
}
