using System;

/// <summary>
/// Client that adds the application identifiers to each request
/// </summary>
public sealed class AppClientBase : ApiClient
{
    protected string applicationId;
    protected string secondaryId;
    /// <summary>
    /// Every request built by this client carries schema version 1.
    /// </summary>
    protected int schemaVersion = 1;

    public AppClientBase(string applicationIdentifier, string secondaryIdentifier, string address) : base(address, null, false)
    {
        applicationId = applicationIdentifier;
        secondaryId = secondaryIdentifier;
    }

    public AppClientBase(string applicationIdentifier, string address) : base(address, null, false)
    {
        applicationId = applicationIdentifier;
    }

    [Obsolete("Use constructor with 'applicationIdentifier'")]
    public AppClientBase(string address) : base(address, null, false)
    {
        // This constructor leaves both identifiers null, and requests then carry null for them.
        applicationId = null;
    }

    /// <summary>
    /// Create a request for the given path that carries the identifiers
    /// </summary>
    protected ApiClient.ApiRequest BuildRequest(string path)
    {
        ApiClient.ApiRequest request = new ApiClient.ApiRequest(path, schemaVersion);
        // Both identifiers are added to every request, even when they are null.
        request.AddValue("ApplicationId", applicationId);
        request.AddValue("SecondaryId", secondaryId);
        return request;
    }
}
