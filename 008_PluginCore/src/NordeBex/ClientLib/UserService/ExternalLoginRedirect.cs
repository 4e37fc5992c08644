using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ExternalLoginRedirect with the fields:</para>
    ///<para>ExternalLoginRedirectUrl : string</para>
    ///<para>TemporarySessionToken : string</para>
    /// </summary> 
    public class ExternalLoginRedirect {
        /// <summary>
        /// The temporary session token goes with the redirect URL and is kept separate from a full
        /// access token.
        /// </summary>
        public string ExternalLoginRedirectUrl;
        public string TemporarySessionToken;
    }
}
