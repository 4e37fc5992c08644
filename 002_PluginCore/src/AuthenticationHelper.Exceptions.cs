using System;

/// <summary>
/// The sign-in refusals that AuthenticationHelper turns the user service's error codes into, and
/// that LoginWindow and LoginPage answer with their own messages.
/// </summary>
internal sealed partial class AuthenticationHelper
{
    /// <summary>The credentials were refused.</summary>
    public sealed class RemoteRejectedException : Exception
    {
        public RemoteRejectedException(string message) : base(message) { }
    }

    /// <summary>The account waits for its e-mail validation.</summary>
    public sealed class RemoteExpiredException : Exception
    {
        public RemoteExpiredException(string message) : base(message) { }
    }

    /// <summary>The account is locked until its password is reset.</summary>
    public sealed class RemoteLockedException : Exception
    {
        public RemoteLockedException(string message) : base(message) { }
    }
}
