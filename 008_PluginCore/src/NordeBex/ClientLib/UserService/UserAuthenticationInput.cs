using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the UserAuthenticationInput with the fields:</para>
    ///<para>CodeType : global::NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum</para>
    ///<para>Code : string</para>
    /// </summary> 
    public class UserAuthenticationInput {
        /// <summary>
        /// CodeType tells how to read Code, for example as a hashed password or a one-time code.
        /// </summary>
        public UserAuthenticationInputTypeEnum CodeType;
        public string Code;
    }
}
