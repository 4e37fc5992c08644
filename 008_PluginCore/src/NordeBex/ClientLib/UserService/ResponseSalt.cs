using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseSalt with the fields:</para>
    ///<para>ProtocolVersion : int</para>
    ///<para>HashCount : int</para>
    ///<para>Salt : string</para>
    ///<para>NotValidated : bool</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseSalt {
        /// <summary>
        /// Salt and HashCount must be used together, along with ProtocolVersion, to derive the
        /// hashed password; NotValidated reports the account state.
        /// </summary>
        public int ProtocolVersion;
        public int HashCount;
        public string Salt;
        public bool NotValidated;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
