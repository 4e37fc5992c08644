using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseSessionClaims with the fields:</para>
    ///<para>Value : global::NordeBex.ClientLib.UserService.UserSessionClaims</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseSessionClaims {
        /// <summary>
        /// Value holds the claims including validity times; it may be null on failure.
        /// </summary>
        public UserSessionClaims Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
