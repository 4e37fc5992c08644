/// <summary>
/// Holds one public, mutable static integer, MaxVersion, shared by all code.
/// </summary>
internal sealed class Limits
{
    public static int MaxVersion = 734003200;
}
