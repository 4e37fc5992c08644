/*
 * Outcome codes held in the Result field of the response classes; Success is 0, so a Result left
 * at its default reads as Success, not as a failure.
 */
using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the RemoteResponseExecutionResultEnum as an enum</para>
    /// </summary> 
    public enum RemoteResponseExecutionResultEnum {
        Success = 0, 
        UnknownUser = 1, 
        WrongPassword = 2, 
        Collision = 3, 
        NotValidated = 4, 
        TokenFail = 5, 
        Fail = 6, 
        ServerError = 7, 
        AliasCollision = 8, 
        IllegalOperation = 9, 
        IllegalForRealm = 10, 
    }
}
