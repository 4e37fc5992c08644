using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseLoginOptions with the fields:</para>
    ///<para>Value : global::NordeBex.ClientLib.UserService.LoginOptions</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseLoginOptions {
        /// <summary>
        /// Value may be null on failure; its Modes list drives which login options are offered.
        /// </summary>
        public LoginOptions Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
