using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// Unknown is 0 as the default. PureBIM is pinned to 666 so it stays apart from the sequential
    /// values 1 to 5.
    /// </summary>
    [ComVisibleAttribute(false)]
    public enum ApplicationTypeEnum
    {
        Unknown,
        CalbedexQA,
        CalbedexBV,
        CalbedexFM,
        /// <summary>
        /// Calbedex Construction Field
        /// </summary>
        CalbedexBP,
        CalbedexFreeBIM,
        /// <summary>
        /// Mapping rooms in Revit
        /// </summary>
        PureBIM = 666
    }
}
