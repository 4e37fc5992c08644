using System;

// What MessageEnvelope<,> (the web page's '@' message dispatcher) uses: the reply status and
// the exception for an unknown method name.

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
