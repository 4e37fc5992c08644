/*
 * Turns a stored credential record into a NetworkCredential, splitting its qualified user name
 * into user and domain parts through the native CredUIParseUserNameW call.
 */
using System.Linq;
using System.Text;

internal static class CredentialExtensions
{
    internal static System.Net.NetworkCredential ToNetworkCredential(this CredentialRecord record)
    {
        // A null record yields null, and an empty qualified name yields empty user and domain
        // strings with the record's password.
        if (record == null)
        {
            return null;
        }
        string userName = string.Empty;
        string domain = string.Empty;
        string password = record.Password;
        if (!string.IsNullOrEmpty(record.QualifiedUserName))
        {
            string qualifiedName = record.QualifiedUserName;
            // Each buffer gets the full name length plus two, so either part fits whatever way the
            // name splits.
            System.Text.StringBuilder userBuilder = new System.Text.StringBuilder(record.QualifiedUserName.Length + 2);
            System.Text.StringBuilder domainBuilder = new System.Text.StringBuilder(record.QualifiedUserName.Length + 2);
            CredentialNative.CredUIReturnCode result = CredentialNative.CredUIParseUserNameW(qualifiedName, userBuilder, userBuilder.Capacity, domainBuilder, domainBuilder.Capacity);
            // The last error is read straight after the native call, before any other call can
            // overwrite it.
            int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
            // A name the parser rejects is kept whole as the user name, with an empty domain.
            if (result == CredentialNative.CredUIReturnCode.InvalidAccountName)
            {
                userBuilder.Append(qualifiedName);
            }
            else if (result != CredentialNative.CredUIReturnCode.NoError)
            {
                throw new System.ComponentModel.Win32Exception(lastError, string.Format(StringResolver.Decode(344073803), lastError));
            }
            userName = userBuilder.ToString();
            domain = domainBuilder.ToString();
        }
        return new System.Net.NetworkCredential(userName, password, domain);
    }
}
