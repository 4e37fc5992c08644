/*
 * Validates arguments: each check builds an ArgumentNullException, passes the message and that
 * exception to AppLogging, then throws the same exception, so every failure is both logged and
 * thrown.
 */
using System;

/// <summary>
/// Checks arguments, logs and throws when they are missing
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public static class ArgumentGuard
{
    public static void RequireNotNull<T>([NotNull] T value, string paramName, string message) where T : class
    {
        if (value == null)
        {
            ArgumentNullException exception = new ArgumentNullException(paramName, message);
            AppLogging.bpv().bpz("Argument check failed for '" + paramName + "': " + message + ".", exception, true, true);
            throw exception;
        }
    }

    /// <summary>
    /// An empty string fails the check too, and it still raises ArgumentNullException, not
    /// ArgumentException.
    /// </summary>
    public static void RequireNotNullOrEmpty(string value, string paramName, string message)
    {
        if (string.IsNullOrEmpty(value))
        {
            ArgumentNullException exception = new ArgumentNullException(paramName, message);
            AppLogging.bpv().bpz("Argument check failed for '" + paramName + "': " + message + ".", exception, true, true);
            throw exception;
        }
    }
}
