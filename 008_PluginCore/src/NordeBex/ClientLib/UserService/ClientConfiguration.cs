using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ClientConfiguration with the fields:</para>
    ///<para>SupportedLoginModes : List&lt;global::NordeBex.ClientLib.UserService.LoginOptionsLoginModeEnum&gt;</para>
    /// </summary> 
    public class ClientConfiguration {
        /// <summary>
        /// The list may be null or empty when the server sends no modes, so callers should check
        /// before reading it.
        /// </summary>
        public List<LoginOptionsLoginModeEnum> SupportedLoginModes;
    }
}
