using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the Metadata with the fields:</para>
    ///<para>SuperAdminUser : global::NordeBex.ClientLib.UserService.ViewUser</para>
    ///<para>GrantedPermissions : List&lt;global::NordeBex.ClientLib.UserService.PermissionEnum&gt;</para>
    /// </summary> 
    public class Metadata {
        /// <summary>
        /// GrantedPermissions is optional on the wire and may be null when absent.
        /// </summary>
        public ViewUser SuperAdminUser;

        [DataMember(IsRequired=false)]
        public List<PermissionEnum> GrantedPermissions;
    }
}
