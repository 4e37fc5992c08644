/*
 * Shows a WPF message box for a log entry, owned by the application's main window when one exists,
 * and marshals the call onto the dispatcher thread when it is invoked from another thread.
 */
using System;
using System.Windows;
using System.Windows.Threading;

internal sealed class MessageBoxHelper
{
    public static MessageBoxResult ShowMessage(AppLogger.LogEntry entry, string caption, MessageBoxButton buttons, MessageBoxImage icon)
    {
        MessageBoxResult result = MessageBoxResult.None;
        if (caption == null)
        {
            caption = StringTable.Get(-417576912);
        }

        // Without a WPF Application object there is no dispatcher or owner window, so the box is
        // shown without an owner on the calling thread.
        if (Application.Current == null)
        {
            return MessageBox.Show(entry.Message, caption, buttons, icon);
        }

        if (Application.Current.Dispatcher.CheckAccess())
        {
            if (Application.Current.MainWindow == null)
            {
                return MessageBox.Show(entry.Message, caption, buttons, icon);
            }

            return MessageBox.Show(Application.Current.MainWindow, entry.Message, caption, buttons, icon);
        }

        // Invoke blocks until the delegate finishes, so result already holds the user's choice
        // when it is returned.
        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
        {
            if (Application.Current.MainWindow == null)
            {
                result = MessageBox.Show(entry.Message, caption, buttons, icon);
                return;
            }

            result = MessageBox.Show(Application.Current.MainWindow, entry.Message, caption, buttons, icon);
        }));
        return result;
    }
}
