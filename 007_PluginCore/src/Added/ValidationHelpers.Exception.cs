using System;

/// <summary>
/// The exception RequireOrThrow raises.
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
