using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseBoolean with the fields:</para>
    ///<para>Value : bool</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseBoolean {
        /// <summary>
        /// A false Value cannot be told apart from an unset field, so check Result before relying
        /// on it.
        /// </summary>
        public bool Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
