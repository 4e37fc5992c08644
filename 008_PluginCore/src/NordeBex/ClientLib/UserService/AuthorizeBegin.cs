using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the AuthorizeBegin with the fields:</para>
    ///<para>Handle : string</para>
    ///<para>EotpBegin : global::NordeBex.ClientLib.UserService.EmailOnetimePasscodeBegin</para>
    /// </summary> 
    public class AuthorizeBegin {
        /// <summary>
        /// EotpBegin carries the email one-time passcode details when that step starts; Handle
        /// identifies the started authorization.
        /// </summary>
        public string Handle;
        public EmailOnetimePasscodeBegin EotpBegin;
    }
}
