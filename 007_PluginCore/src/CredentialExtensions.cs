/*
 * Builds a NetworkCredential from a proxy account, splitting its user name into user and domain
 * through a native parse call.
 */
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;

internal static class CredentialExtensions
{
    internal static NetworkCredential ToNetworkCredential(this ProxyAccount config)
    {
        if (config == null) return null;
        var username = string.Empty;
        var domain = string.Empty;
        var password = config.Password;
        if (!string.IsNullOrEmpty(config.UserName))
        {
            var fullUsername = config.UserName;
            var un = new System.Text.StringBuilder(fullUsername.Length + 2);
            var dm = new System.Text.StringBuilder(fullUsername.Length + 2);
            var isSuccess = NativeCredentials.CredUIParseUserName(fullUsername, un, un.Capacity, dm, dm.Capacity);
            // Read right after the native call, before another call can overwrite the last error.
            var errorCode = Marshal.GetLastWin32Error();
            // A rejected account name is kept whole as the user name, with an empty domain.
            if (isSuccess == NativeCredentials.CredentialParseResult.ERROR_INVALID_ACCOUNT_NAME)
            {
                un.Append(fullUsername);
            }
            else if (isSuccess != NativeCredentials.CredentialParseResult.ERROR_SUCCESS)
            {
                throw new Win32Exception(errorCode, string.Format(ResourceDecoder.GetString(1125790607), errorCode));
            }
            username = un.ToString();
            domain = dm.ToString();
        }
        // Without a user name, user and domain stay empty but the password is kept.
        return new NetworkCredential(username, password, domain);
    }
}
