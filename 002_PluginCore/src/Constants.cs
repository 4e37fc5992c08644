sealed class Constants
{
    /// <summary>
    /// Stored in a mutable static field, so any code can change it at runtime.
    /// </summary>
    public static int BuildNumber = 734003200;

    /// <summary>
    /// The packaged fragments together exceed BuildNumber bytes.
    /// </summary>
    public sealed class SizeLimitExceededException : System.Exception
    {
        public SizeLimitExceededException(string message) : base(message)
        {
        }
    }
}
