using System.CodeDom.Compiler;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the EmailOnetimePasscodeBegin with the fields:</para>
    ///<para>CodeIdentifier : string</para>
    ///<para>CodeId : string</para>
    ///<para>Recipient : string</para>
    /// </summary> 
    public class EmailOnetimePasscodeBegin {
        /// <summary>
        /// Both CodeIdentifier and CodeId are sent; keep both names, since serialization matches
        /// fields by name.
        /// </summary>
        public string CodeIdentifier;
        public string CodeId;
        public string Recipient;
    }
}
