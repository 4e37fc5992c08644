/*
 * Turns on error reporting. If ErrorReportingService.jho() is already true it returns true at
 * once. Otherwise it asks the user with a Yes/No dialog and returns false on No. On Yes it
 * registers a cached logging delegate through jhp and returns jhp's result.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public static class ErrorReportingHelper
{
	public static bool TryEnableErrorReporting()
	{
		if (ErrorReportingService.jho())
		{
			return true;
		}
		if (DialogService.jhr(Logger.cgm().cgq(ResourceDecoder.GetString(1125845089), null, false, false), "Do you want to install Calbedex CAD Model Add-in during this session?", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk) == System.Windows.MessageBoxResult.No)
		{
			return false;
		}
		// The delegate is created once and kept in a static field, so repeated calls hand jhp the
		// same instance.
		if (ErrorReportingHelper.ErrorLogHolder.LogAction == null)
		{
			ErrorReportingHelper.ErrorLogHolder.LogAction = new Action<string, Exception>(ErrorReportingHelper.ErrorLogHolder.Instance.LogError);
		}
		return ErrorReportingService.jhp(ErrorReportingHelper.ErrorLogHolder.LogAction);
	}

	[Serializable]
	private sealed class ErrorLogHolder
	{
		public static readonly ErrorReportingHelper.ErrorLogHolder Instance = new ErrorReportingHelper.ErrorLogHolder();

		public static Action<string, Exception> LogAction;

		/// <summary>
		/// Forwards each reported message and exception to the logger's cgq.
		/// </summary>
		internal void LogError(string message, Exception exception)
		{
			Logger.cgm().cgq(message, exception, true, false);
		}
	}
}
