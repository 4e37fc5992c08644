/*
 * Links a room system attribute, such as name, number, category or user, to a layer field and a
 * column. Type says which attribute it is, and the name fields are used for matching.
 */
using System;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum RPC_SystemAttributeTypeEnum
    {
        RoomName = 1,
        RoomNumber = 2,
        RoomCategory = 3,
        RoomSubCategory = 4,
        RoomUser = 5,
        RoomSubUser = 6,
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class RPC_SystemAttribute
    {
        public string TargetType;
        public int LayerFieldID;
        public string MatchName;
        public string ColumnName;
        public string Name;
        public RPC_SystemAttributeTypeEnum Type;
        public string MatchedAttributeName;
    }
}
