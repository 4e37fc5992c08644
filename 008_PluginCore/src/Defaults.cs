internal sealed class Defaults
{
    /// <summary>
    /// Both fields are static and writable, so changes affect every later key.
    /// </summary>
    public static string DefaultName = Strings.fbt(-144776844);
    public static string DefaultPrefix = string.Empty;

    public static SettingsKey CreateSettingsKey()
    {
        return new SettingsKey(DefaultPrefix, DefaultName);
    }
}
