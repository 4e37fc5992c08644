using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseElevatedUser with the fields:</para>
    ///<para>User : global::NordeBex.ClientLib.UserService.ViewElevatedUser</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseElevatedUser {
        /// <summary>
        /// User includes the admin and actor flags; check Result before reading it, since it may be
        /// null.
        /// </summary>
        public ViewElevatedUser User;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
