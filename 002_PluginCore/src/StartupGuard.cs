using System.Runtime.InteropServices;
[ComVisible(false)]
public sealed class StartupGuard {
	/// <summary>
	/// Only Cancel throws; OK and any other dialog result let startup carry on.
	/// </summary>
	public static void ConfirmAndThrow(string noDataFilePath) {
		var logger = ErrorLogger.GetInstance();
		var prefix = StringResolver.Decode(344113629);
		var messageData = logger.Log(prefix + noDataFilePath + StringResolver.Decode(344113657), null, false, false);
		var messageBoxResult = MessageDialog.ShowMessage(messageData, StringResolver.Decode(344113271), System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Exclamation);
		if (messageBoxResult != System.Windows.MessageBoxResult.Cancel) {
			return;
		}
		string message = StringResolver.Decode(344113629) + noDataFilePath + StringResolver.Decode(344113303);
		throw new TypeNameBinder.AuthenticationException(message);
	}
}
