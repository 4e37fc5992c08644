using System;
using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the UserIdentity with the fields:</para>
    ///<para>ValueType : global::NordeBex.ClientLib.UserService.UserIdentityTypeEnum</para>
    ///<para>Value : string</para>
    /// </summary> 
    public class UserIdentity {
        /// <summary>
        /// ValueType tells how to read Value, whether as a login, legacy auth or bearer token.
        /// </summary>
        public UserIdentityTypeEnum ValueType;
        public string Value;
    }
}
