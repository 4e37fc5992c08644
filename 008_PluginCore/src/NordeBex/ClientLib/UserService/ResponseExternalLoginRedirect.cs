using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseExternalLoginRedirect with the fields:</para>
    ///<para>Value : global::NordeBex.ClientLib.UserService.ExternalLoginRedirect</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseExternalLoginRedirect {
        /// <summary>
        /// Value carries the redirect URL and temporary token; it may be null when Result is not
        /// Success.
        /// </summary>
        public ExternalLoginRedirect Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
