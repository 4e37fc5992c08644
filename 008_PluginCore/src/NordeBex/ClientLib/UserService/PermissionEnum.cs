using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the PermissionEnum as an enum</para>
    /// </summary> 
    public enum PermissionEnum {
        /// <summary>
        /// Values start at 1; a default 0 is not a valid permission.
        /// </summary>
        AdminRead = 1, 
        AdminWrite = 2, 
    }
}
