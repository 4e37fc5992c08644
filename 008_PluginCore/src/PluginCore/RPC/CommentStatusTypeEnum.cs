using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// The lowercase names are part of the contract when converted to text.
    /// </summary>
    [ComVisibleAttribute(false)]
    public enum CommentStatusTypeEnum
    {
        //Beware upper case value if used in MAPPINGS :-/
        open,
        closed
    }


}
