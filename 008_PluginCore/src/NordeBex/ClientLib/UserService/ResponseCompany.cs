using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the ResponseCompany with the fields:</para>
    ///<para>CompanyNames : List&lt;string&gt;</para>
    ///<para>Message : string</para>
    ///<para>Result : global::NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum</para>
    /// </summary> 
    public class ResponseCompany {
        /// <summary>
        /// CompanyNames may be null or empty; Result tells a failed lookup apart from an empty
        /// answer.
        /// </summary>
        public List<string> CompanyNames;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
