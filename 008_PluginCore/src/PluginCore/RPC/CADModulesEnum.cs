/*
 * Feature modules numbered 1 to 5, from Comments to ModelValidation; no member equals 0.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisibleAttribute(false)]
    public enum CADModulesEnum
    {
        Comments = 1,
        Upload = 2,
        ClashDetection = 3,
        ModelSelection = 4,
        ModelValidation = 5
    }
}
