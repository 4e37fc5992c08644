using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseElevatedUsers with the fields:</para>
    ///<para>Users : List&lt;global::NordeBex.ClientLib.UserService.ViewElevatedUser&gt;</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseElevatedUsers {
        /// <summary>
        /// Users may be null on failure; an empty list with Success just means no matches.
        /// </summary>
        public List<ViewElevatedUser> Users;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
