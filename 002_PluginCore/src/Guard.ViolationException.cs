using System;

public static partial class Guard
{
    /// <summary>
    /// Thrown by Require when its condition does not hold.
    /// </summary>
    public sealed class ViolationException : Exception
    {
        public ViolationException(string message) : base(message)
        {
        }
    }
}
