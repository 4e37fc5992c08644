using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the LoginOptions with the fields:</para>
    ///<para>Modes : List&lt;global::NordeBex.ClientLib.UserService.LoginOptionsLoginModeEnum&gt;</para>
    ///<para>ExternalLoginButtonText : string</para>
    /// </summary> 
    public class LoginOptions {
        /// <summary>
        /// Modes lists every login option offered; the button text is only relevant when External
        /// is among them.
        /// </summary>
        public List<LoginOptionsLoginModeEnum> Modes;
        public string ExternalLoginButtonText;
    }
}
