/*
 * The outer class only wraps nested LevelInfo2, which holds a level's id, name, code, description,
 * user type and optional elevation.
 */
using PluginCore.RPC;

internal sealed class LevelHolder
{
    public sealed class LevelInfo2
    {
        public int ID;
        public string Name;
        public string Code;
        public string Description;
        public LevelUserTypeEnum UserType;
        public double? Elevation;
    }
}
