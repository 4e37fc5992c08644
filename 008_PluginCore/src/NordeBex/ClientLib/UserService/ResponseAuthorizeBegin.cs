using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseAuthorizeBegin with the fields:</para>
    ///<para>Value : global::NordeBex.ClientLib.UserService.AuthorizeBegin</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseAuthorizeBegin {
        /// <summary>
        /// Value holds the handle and any passcode details; it is only meaningful when Result is
        /// Success.
        /// </summary>
        public AuthorizeBegin Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
