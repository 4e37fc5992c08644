using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the AuthenticationPolicy with the fields:</para>
    ///<para>DomainName : string</para>
    ///<para>ForceExternalLogin : bool</para>
    ///<para>RealmID : int</para>
    /// </summary> 
    public class AuthenticationPolicy {
        /// <summary>
        /// Policy rows are matched by domain name; ForceExternalLogin and RealmID apply to users of
        /// that domain.
        /// </summary>
        public string DomainName;
        public bool ForceExternalLogin;
        public int RealmID;
    }
}
