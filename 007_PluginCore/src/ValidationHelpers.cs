[System.Runtime.InteropServices.ComVisible(false)]
public static partial class ValidationHelpers
{
    /// <summary>
    /// Returns the condition unchanged and ignores the message.
    /// </summary>
    public static bool PassThrough(bool condition, string message)
    {
        return condition;
    }

    /// <summary>
    /// Returns true whatever it is given.
    /// </summary>
    public static bool AlwaysTrue(bool condition, string message) => true;

    public static bool RequireOrThrow(bool condition, string message)
    {
        if (condition)
            return true;
        // Only a false condition throws, prefixing the message with a resource string.
        throw new ValidationHelpers.ValidationException2(ResourceDecoder.GetString(1125831859) + message);
    }
}
