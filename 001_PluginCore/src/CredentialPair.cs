/// <summary>
/// Holds the password as plain text in memory; lifetime should be kept short.
/// </summary>
internal sealed class CredentialPair
{
    public string UserName;
    public string Password;
}
