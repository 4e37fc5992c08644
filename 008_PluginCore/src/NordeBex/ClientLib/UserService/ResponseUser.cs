using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseUser with the fields:</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    ///<para>User : global::NordeBex.ClientLib.UserService.ViewUser</para>
    /// </summary> 
    public class ResponseUser {
        /// <summary>
        /// Field order differs from the other responses, which is harmless, but User may be null on
        /// failure.
        /// </summary>
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
        public ViewUser User;
    }
}
