/// <summary>
/// Holds one public, writable static int limit shared by every caller.
/// </summary>
internal sealed class Limits
{
    public static int DefaultLimit = 734003200;
}
