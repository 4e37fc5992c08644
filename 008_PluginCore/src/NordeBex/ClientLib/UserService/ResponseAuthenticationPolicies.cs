using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseAuthenticationPolicies with the fields:</para>
    ///<para>Policies : List&lt;global::NordeBex.ClientLib.UserService.AuthenticationPolicy&gt;</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseAuthenticationPolicies {
        /// <summary>
        /// Policies may be null or empty; each entry is matched by DomainName, and Result should be
        /// checked before use.
        /// </summary>
        public List<AuthenticationPolicy> Policies;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
