/*
 * Identity value kinds with explicit numbers out of declared order; none equals 0.
 */
using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    public enum UserIdentityTypeEnum {
        Login = 1, 
        LegacyAuth = 3, 
        Bearer = 2, 
        Email = 4, 
    }
}
