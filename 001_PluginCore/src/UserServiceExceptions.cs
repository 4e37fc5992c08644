using System;

// Any failure of a user-service call, as AuthenticationHelper reports it.

public sealed class UserServiceException : Exception
{
    public UserServiceException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
