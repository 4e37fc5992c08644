/*
 * Runs an action synchronously on the WPF application's dispatcher thread, blocking the caller
 * until it completes.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

[ComVisible(false)]
public static class UiDispatch {
	public static void InvokeOnUiThread(System.Action action) {
		Application current = Application.Current;
		if (current == null) {
			// With no running Application, the action is dropped rather than run on the current
			// thread.
			return;
		}
		Dispatcher dispatcher = current.Dispatcher;
		System.Action callback = action;
		dispatcher.Invoke(callback);
	}
}
