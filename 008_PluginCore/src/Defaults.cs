/// <summary>
/// Holds a static default name and an empty default prefix, and builds a new UserServiceClient from
/// their current values on each call.
/// </summary>
internal sealed class Defaults
{
    public static string DefaultName = Strings.fbt(-144776844);
    public static string DefaultPrefix = string.Empty;

    public static NordeBex.ClientLib.UserService.UserServiceClient CreateSettingsKey()
    {
        return new NordeBex.ClientLib.UserService.UserServiceClient(DefaultPrefix, DefaultName);
    }
}
