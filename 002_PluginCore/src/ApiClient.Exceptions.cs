using System;

public abstract partial class ApiClient
{
    /// <summary>
    /// The request did not get an answer in time.
    /// </summary>
    public class ApiTimeoutException : ApiExceptionBase
    {
        public ApiTimeoutException(string message, Exception innerException, string requestUrl)
            : base(message, requestUrl, innerException)
        {
        }
    }

    /// <summary>
    /// The request could not be sent, or its answer could not be read.
    /// </summary>
    public class ApiTransportException : ApiExceptionBase
    {
        public ApiTransportException(string message, Exception innerException, string requestUrl)
            : base(message, requestUrl, innerException)
        {
        }
    }
}
