using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseExternalLogin with the fields:</para>
    ///<para>ExternalLoginAllowed : bool</para>
    ///<para>ForceExternalLogin : bool</para>
    ///<para>LoginButtonText : string</para>
    ///<para>redirectUrl : string</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseExternalLogin {
        /// <summary>
        /// ExternalLoginAllowed gates the external button; ForceExternalLogin only matters when it
        /// is allowed. The lowercase redirectUrl field name must stay as it is for serialization to
        /// match.
        /// </summary>
        public bool ExternalLoginAllowed;
        public bool ForceExternalLogin;
        public string LoginButtonText;
        public string redirectUrl;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
