using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseRealmConfig with the fields:</para>
    ///<para>SSOConfiguration : global::NordeBex.ClientLib.UserService.ResponseRealmConfigRealmConfig</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseRealmConfig {
        /// <summary>
        /// SSOConfiguration holds the realm settings; check Result before reading it, since it may
        /// be null.
        /// </summary>
        public ResponseRealmConfigRealmConfig SSOConfiguration;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
