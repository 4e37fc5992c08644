using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the UserSessionClaims with the fields:</para>
    ///<para>AuthenticationMethods : List&lt;global::NordeBex.ClientLib.UserService.AuthenticationMethodReferenceEnum&gt;</para>
    ///<para>User : global::NordeBex.ClientLib.UserService.ViewUser</para>
    ///<para>Meta : global::NordeBex.ClientLib.UserService.Metadata</para>
    ///<para>ValidFrom : System.Nullable&lt;DateTime&gt;</para>
    ///<para>ValidTo : System.Nullable&lt;DateTime&gt;</para>
    /// </summary> 
    public class UserSessionClaims {
        /// <summary>
        /// ValidFrom and ValidTo are nullable; null means the server sent no bound.
        /// </summary>
        public List<AuthenticationMethodReferenceEnum> AuthenticationMethods;
        public ViewUser User;
        public Metadata Meta;
        public DateTime? ValidFrom;
        public DateTime? ValidTo;
    }
}
