using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the UserSession with the fields:</para>
    ///<para>Claims : global::NordeBex.ClientLib.UserService.UserSessionClaims</para>
    ///<para>Resource : string</para>
    ///<para>AccessToken : string</para>
    /// </summary> 
    public class UserSession {
        /// <summary>
        /// AccessToken is tied to Resource; Claims holds who the user is and for how long.
        /// </summary>
        public UserSessionClaims Claims;
        public string Resource;
        public string AccessToken;
    }
}
