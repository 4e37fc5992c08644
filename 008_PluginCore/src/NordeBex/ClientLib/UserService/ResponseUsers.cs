using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseUsers with the fields:</para>
    ///<para>Users : List&lt;global::NordeBex.ClientLib.UserService.ViewUser&gt;</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseUsers {
        /// <summary>
        /// Users may be null when Result is not Success.
        /// </summary>
        public List<ViewUser> Users;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
