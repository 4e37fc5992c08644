/*
 * Comment group flow states with explicit values 0 to 9, skipping 3; Undefined is 0, so a default
 * field reads as Undefined.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisibleAttribute(false)]
    public enum CommentGroupFlowStatusTypeEnum
    {
        Undefined = 0,
        New = 1,
        HasBeenActioned = 2,
        ShallBeActioned = 4,
        Closed_Approved = 5,
        Closed_Rejected = 6,
        NotActioned = 7,
        Active = 8,
        Closed = 9
    }
}
