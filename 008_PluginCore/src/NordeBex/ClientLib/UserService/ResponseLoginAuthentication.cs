using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseLoginAuthentication with the fields:</para>
    ///<para>User : global::NordeBex.ClientLib.UserService.ViewUser</para>
    ///<para>MetaData : global::NordeBex.ClientLib.UserService.Metadata</para>
    ///<para>Auth : string</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseLoginAuthentication {
        /// <summary>
        /// User, MetaData and Auth are filled together on success; MetaData may carry elevated
        /// permissions for the user.
        /// </summary>
        public ViewUser User;
        public Metadata MetaData;
        public string Auth;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
