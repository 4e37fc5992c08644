/*
 * Sealed container whose nested UserLevelInfo holds one user's id, label, email, phone, level type
 * and optional rating.
 */
using PluginCore.RPC;

internal sealed class UserLevels
{
    public sealed class UserLevelInfo
    {
        public int Id;
        public string Label;
        public string Email;
        public string Phone;
        public LevelUserTypeEnum LevelType;
        public double? Rating;
    }
}
