using System;

/// <summary>
/// Client that adds the application identifiers to each request
/// </summary>
public sealed class AppClientBase : ClientBase
{
    protected string applicationId;
    protected string secondaryId;
    /// <summary>
    /// Every request built by this client carries schema version 1.
    /// </summary>
    protected int schemaVersion = 1;

    public AppClientBase(string applicationIdentifier, string secondaryIdentifier, string address) : base(address, false)
    {
        applicationId = applicationIdentifier;
        secondaryId = secondaryIdentifier;
    }

    public AppClientBase(string applicationIdentifier, string address) : base(address, false)
    {
        applicationId = applicationIdentifier;
    }

    [Obsolete("Use constructor with 'applicationIdentifier'")]
    public AppClientBase(string address) : base(address, false)
    {
        // This constructor leaves both identifiers null, and requests then carry null for them.
        applicationId = null;
    }

    /// <summary>
    /// Create a request for the given path that carries the identifiers
    /// </summary>
    protected ClientBase.RequestBuilder BuildRequest(string path)
    {
        ClientBase.RequestBuilder request = new ClientBase.RequestBuilder(path, schemaVersion);
        // Both identifiers are added to every request, even when they are null.
        request.fat("ApplicationId", applicationId);
        request.fat("SecondaryId", secondaryId);
        return request;
    }
}
