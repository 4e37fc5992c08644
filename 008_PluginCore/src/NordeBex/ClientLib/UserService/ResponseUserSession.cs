using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseUserSession with the fields:</para>
    ///<para>Value : global::NordeBex.ClientLib.UserService.UserSession</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseUserSession {
        /// <summary>
        /// Value bundles claims, resource and access token; check Result before using it.
        /// </summary>
        public UserSession Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
