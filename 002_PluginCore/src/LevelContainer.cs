using PluginCore.RPC;

internal sealed class LevelContainer
{
    /// <summary>
    /// Nested type; refer to it as LevelContainer.LevelInfo2.
    /// </summary>
    public sealed class LevelInfo2
    {
        public int Id;
        public string Code;
        public string Title;
        public string Notes;
        public LevelUserTypeEnum UserType;
        /// <summary>
        /// Null means no elevation is known, which differs from an elevation of zero.
        /// </summary>
        public double? Elevation;
    }
}
