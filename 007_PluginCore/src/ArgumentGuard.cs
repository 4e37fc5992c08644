/*
 * Guards arguments: when a reference is null, or a string is null or empty, it builds an
 * ArgumentNullException, logs decoded text, the parameter name and the message with that
 * exception, then throws that same exception.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public static class ArgumentGuard
{
	public static void ThrowIfNull<T>([NotNull] T value, string paramName, string message) where T : class
	{
		if (value == null)
		{
			ArgumentNullException exception = new ArgumentNullException(paramName, message);
			ErrorLogger.GetInstance().Log(ResourceDecoder.GetString(1125832072) + paramName + ResourceDecoder.GetString(1125832030) + message + ResourceDecoder.GetString(1125790666), exception, true, true);
			throw exception;
		}
	}

	public static void ThrowIfNullOrEmpty(string value, string paramName, string message)
	{
		// An empty string is rejected just like null and still reported as ArgumentNullException.
		if (string.IsNullOrEmpty(value))
		{
			ArgumentNullException exception = new ArgumentNullException(paramName, message);
			ErrorLogger.GetInstance().Log(ResourceDecoder.GetString(1125832072) + paramName + ResourceDecoder.GetString(1125832030) + message + ResourceDecoder.GetString(1125790666), exception, true, true);
			throw exception;
		}
	}
}
