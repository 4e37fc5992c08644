/*
 * Kinds of authentication code input with values 1, 2 and 4; no member has 0 or 3.
 */
using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    public enum UserAuthenticationInputTypeEnum {
        HashedPassword = 1, 
        EmailOnetimePassword = 2, 
        TimebasedOneTimePassword = 4, 
    }
}
