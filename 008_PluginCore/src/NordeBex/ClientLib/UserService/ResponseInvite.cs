using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseInvite with the fields:</para>
    ///<para>InviteURL : string</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseInvite {
        /// <summary>
        /// InviteURL is only set on success; Message explains why an invite failed.
        /// </summary>
        public string InviteURL;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
