using System.Net;
using System.Reflection;

/// <summary>
/// The e-mail and token that the wizard's LoginPage keeps between runs: one generic entry in the
/// Windows credential store, written through CredentialManager, the e-mail as its user name and
/// the token as its password. The entry is kept apart from LoginWindow's, which holds the access
/// token unencrypted under the add-in's path.
/// </summary>
internal sealed class CredentialStore
{
    private static readonly CredentialStore instance = new CredentialStore();

    private readonly string target = Assembly.GetExecutingAssembly().Location + ".LoginPage";

    public static CredentialStore GetInstance()
    {
        return instance;
    }

    public string GetEmail()
    {
        return Read().UserName;
    }

    public void SetEmail(string email)
    {
        CredentialManager.WriteCredential(target, new NetworkCredential(email, GetToken()));
    }

    public string GetToken()
    {
        return Read().Password;
    }

    public void SetToken(string token)
    {
        CredentialManager.WriteCredential(target, new NetworkCredential(GetEmail(), token));
    }

    /// <summary>
    /// Nothing stored reads as an empty e-mail and token.
    /// </summary>
    private NetworkCredential Read()
    {
        return CredentialManager.ReadCredential(target, CredentialManager.CredentialType.Generic) ?? new NetworkCredential();
    }
}
