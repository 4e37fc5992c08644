using NordeBex.ClientLib.UserService;

/// <summary>
/// The sign-in client that CadExportController creates for the session: the user service's client
/// at the service address the caller hands in, after Defaults' prefix, which has no slot for the
/// add-in's identity that the caller also hands in; Authenticate exchanges the session's access
/// token for the user's login, the service's LoginWithAuth.
/// </summary>
public sealed class AppIdentity : UserServiceClient
{
    public AppIdentity(string applicationIdentifier, string address)
        : base(Defaults.DefaultPrefix, address)
    {
    }

    public ResponseLoginAuthentication Authenticate(string accessToken)
    {
        return LoginWithAuth(accessToken);
    }
}
