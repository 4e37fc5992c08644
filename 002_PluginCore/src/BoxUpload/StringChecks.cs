using System.IO;

namespace BoxUpload
{
    /// <summary>
    /// Checks on the names the wizard turns into file names (SheetConfigurationPage refuses a
    /// sheet whose export name holds a character that a file name cannot).
    /// </summary>
    internal static class StringChecks
    {
        public static bool IsInvalidName(string name)
        {
            return name != null && name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
        }
    }
}
