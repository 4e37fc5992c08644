sealed class Constants
{
    /// <summary>
    /// Stored in a mutable static field, so any code can change it at runtime.
    /// </summary>
    public static int BuildNumber = 734003200;
}
