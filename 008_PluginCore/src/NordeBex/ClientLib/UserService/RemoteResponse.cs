using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the RemoteResponse with the fields:</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class RemoteResponse {
        /// <summary>
        /// Message sits next to Result; read Result first to tell success from failure.
        /// </summary>
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
