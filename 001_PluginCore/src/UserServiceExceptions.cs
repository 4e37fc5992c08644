using System;

// The sign-in failures that AuthenticationHelper reports: the service's fault codes for a wrong login, an
// expired password and a locked account, and any other failure of a user-service call.

public sealed class InvalidLoginException : Exception
{
    public InvalidLoginException(string message) : base(message)
    {
    }
}

public sealed class ExpiredPasswordException : Exception
{
    public ExpiredPasswordException(string message) : base(message)
    {
    }
}

public sealed class LockedAccountException : Exception
{
    public LockedAccountException(string message) : base(message)
    {
    }
}

public sealed class UserServiceException : Exception
{
    public UserServiceException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
