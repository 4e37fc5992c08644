using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    ///<para>Data for the LoginOptionsLoginModeEnum as an enum</para>
    /// </summary> 
    public enum LoginOptionsLoginModeEnum {
        /// <summary>
        /// These numbers differ from UserAuthenticationInputTypeEnum, so map between the two enums
        /// by name, not by value.
        /// </summary>
        Password = 1, 
        External = 2, 
        TimebasedOnetimePassword = 3, 
        EmailOnetimePassword = 4, 
    }
}
