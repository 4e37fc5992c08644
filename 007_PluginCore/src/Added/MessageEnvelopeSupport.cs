using System;

// What MessageEnvelope<,> (the web page's '@' message dispatcher) uses and no part declares:
// the reply status and the exception for an unknown method name.

/// <summary>
/// Status of a dispatched web-page call, sent back beside its value.
/// </summary>
internal enum ResultStatus
{
    Success,
    Error,
    InvalidArgument,
    MethodNotFound,
    MissingParameter
}

/// <summary>
/// Thrown when a message names a method the command target does not have.
/// </summary>
internal sealed class MethodNotFoundException : Exception
{
    public MethodNotFoundException(string message) : base(message)
    {
    }
}

public partial class XmlValueSerializer
{
    /// <summary>
    /// A value that is given but can't be read as the type asked for.
    /// </summary>
    public sealed class ValueFormatException : Exception
    {
        public ValueFormatException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A value that is required but missing.
    /// </summary>
    public sealed class MissingValueException : Exception
    {
        public MissingValueException(string message) : base(message)
        {
        }
    }
}
