/*
 * Authentication method kinds with None as 0; UserSessionClaims keeps a list of these.
 */
using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    public enum AuthenticationMethodReferenceEnum {
        None = 0, 
        MFA = 1, 
        Password = 2, 
        EmailOneTimePassword = 3, 
        TimebasedOneTimePassword = 4, 
        AzureADMFA = 5, 
    }
}
