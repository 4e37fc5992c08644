// Stand-in for the client of the sign-in service (built into the add-in from stubs/SignIn), which the first commit does not ship and which
// cannot be reached here: it keeps the identity the requests would carry, and Authenticate
// answers that no user is known, as a failed sign-in does.
using NordeBex.ClientLib.UserService;

public sealed class AppIdentity
{
    public AppIdentity(string applicationId, string applicationKey)
    {
        ApplicationId = applicationId;
        ApplicationKey = applicationKey;
    }

    public string ApplicationId { get; }

    public string ApplicationKey { get; }

    public ResponseLoginAuthentication Authenticate(string accessToken)
    {
        return null;
    }
}
