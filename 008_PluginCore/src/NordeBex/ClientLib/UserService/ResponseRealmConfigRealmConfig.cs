using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseRealmConfigRealmConfig with the fields:</para>
    ///<para>RealmID : int</para>
    ///<para>RealmDesription : string</para>
    ///<para>ValidatorType : int</para>
    ///<para>ValidationCertURL : string</para>
    ///<para>LockedUser : bool</para>
    ///<para>UpdateUserFromToken : bool</para>
    ///<para>ExternalLoginUrl : string</para>
    ///<para>ExternalLoginButtonText : string</para>
    ///<para>ExternalLoginGreeting : string</para>
    ///<para>ExternalLoginHelperText : string</para>
    ///<para>ExternalLoginHelperLink : string</para>
    ///<para>ValidatedDomains : List&lt;string&gt;</para>
    ///<para>LockedDomains : List&lt;string&gt;</para>
    ///<para>ForceExternalLogin : bool</para>
    /// </summary> 
    public class ResponseRealmConfigRealmConfig {
        /// <summary>
        /// RealmDesription keeps its misspelled name because serialization matches by field name.
        /// ValidatedDomains and LockedDomains may be null lists.
        /// </summary>
        public int RealmID;
        public string RealmDesription;
        public int ValidatorType;
        public string ValidationCertURL;
        public bool LockedUser;
        public bool UpdateUserFromToken;
        public string ExternalLoginUrl;
        public string ExternalLoginButtonText;
        public string ExternalLoginGreeting;
        public string ExternalLoginHelperText;
        public string ExternalLoginHelperLink;
        public List<string> ValidatedDomains;
        public List<string> LockedDomains;
        public bool ForceExternalLogin;
    }
}
