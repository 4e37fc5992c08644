/*
 * External login response types start at 1, so the default 0 has no name.
 */
using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    public enum ExternalLoginUtilLoginResponseTypeEnum {
        Code = 1, 
        Poll = 2, 
        Token = 3, 
    }
}
