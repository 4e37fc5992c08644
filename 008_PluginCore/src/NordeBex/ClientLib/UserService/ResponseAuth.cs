using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseAuth with the fields:</para>
    ///<para>Auth : string</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseAuth {
        /// <summary>
        /// Auth is only meaningful when Result is Success; on failure Message carries the reason.
        /// </summary>
        public string Auth;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
