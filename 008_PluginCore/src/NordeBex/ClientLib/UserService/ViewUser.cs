using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ViewUser with the fields:</para>
    ///<para>ID : int</para>
    ///<para>RealmID : int</para>
    ///<para>Guid : string</para>
    ///<para>EMail : string</para>
    ///<para>Login : string</para>
    ///<para>Created : DateTime</para>
    ///<para>Changed : DateTime</para>
    ///<para>FirstName : string</para>
    ///<para>LastName : string</para>
    ///<para>Phone : string</para>
    ///<para>Company : string</para>
    ///<para>Language : string</para>
    ///<para>Newsletter : bool</para>
    ///<para>SSORights : string</para>
    ///<para>IsValidated : bool</para>
    ///<para>IsActive : bool</para>
    ///<para>IsDeleted : bool</para>
    ///<para>EnableEotp : bool</para>
    /// </summary> 
    public class ViewUser {
        /// <summary>
        /// Flat user record; Created and Changed are non-nullable, so missing values read as
        /// DateTime.MinValue. EnableEotp is optional and reads false when absent.
        /// </summary>
        public int ID;
        public int RealmID;
        public string Guid;
        public string EMail;
        public string Login;
        public DateTime Created;
        public DateTime Changed;
        public string FirstName;
        public string LastName;
        public string Phone;
        public string Company;
        public string Language;
        public bool Newsletter;
        public string SSORights;
        public bool IsValidated;
        public bool IsActive;
        public bool IsDeleted;

        [DataMember(IsRequired=false)]
        public bool EnableEotp;
    }
}
