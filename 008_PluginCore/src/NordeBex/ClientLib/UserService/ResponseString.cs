using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseString with the fields:</para>
    ///<para>Value : string</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseString {
        /// <summary>
        /// Value is a free string whose meaning depends on the call; check Result first.
        /// </summary>
        public string Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
