/*
 * Service regions; Unknown is 0, so an unset value reads as Unknown.
 */
using System.CodeDom.Compiler;

namespace NordeBex.ClientLib.UserService {
    public enum RegionEnum {
        Unknown = 0, 
        EU = 1, 
        US = 2, 
    }
}
