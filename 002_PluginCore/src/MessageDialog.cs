/*
 * Shows a WPF message box for a log entry's Message and returns the user's choice, from whatever
 * thread calls it. With no running Application it shows an unowned box. On the dispatcher thread
 * it shows the box directly, owned by MainWindow when one exists. From any other thread it
 * marshals the call onto the dispatcher through DialogState.
 */
using System;
using System.Windows;
using System.Windows.Threading;

internal sealed class MessageDialog
{
    public static MessageBoxResult ShowMessage(ErrorLogger.LogEntry entry, string caption, MessageBoxButton buttons, MessageBoxImage icon)
    {
        MessageDialog.DialogState state = new MessageDialog.DialogState();
        state.Source = entry;
        state.Caption = caption;
        state.Buttons = buttons;
        state.Icon = icon;
        state.Result = MessageBoxResult.None;
        // A null caption falls back to a fixed decoded default, while an empty caption is kept.
        if (state.Caption == null)
        {
            state.Caption = StringResolver.Decode(344137614);
        }
        if (System.Windows.Application.Current == null)
        {
            return MessageBox.Show(state.Source.Message, state.Caption, state.Buttons, state.Icon);
        }
        if (System.Windows.Application.Current.Dispatcher.CheckAccess())
        {
            if (System.Windows.Application.Current.MainWindow == null)
            {
                return MessageBox.Show(state.Source.Message, state.Caption, state.Buttons, state.Icon);
            }
            return MessageBox.Show(System.Windows.Application.Current.MainWindow, state.Source.Message, state.Caption, state.Buttons, state.Icon);
        }
        else
        {
            // Dispatcher.Invoke blocks until ShowMessageBox has run on the UI thread, so
            // state.Result already holds the user's choice when it is read on the next line.
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(state.ShowMessageBox));
            return state.Result;
        }
    }

    /// <summary>
    /// Carries the arguments into the dispatcher callback and the result back out, since an Action
    /// takes no parameters and returns nothing.
    /// </summary>
    private sealed class DialogState
    {
        public MessageBoxResult Result;

        public ErrorLogger.LogEntry Source;

        public string Caption;

        public MessageBoxButton Buttons;

        public MessageBoxImage Icon;

        internal void ShowMessageBox()
        {
            if (System.Windows.Application.Current.MainWindow == null)
            {
                this.Result = MessageBox.Show(this.Source.Message, this.Caption, this.Buttons, this.Icon);
                return;
            }
            this.Result = MessageBox.Show(System.Windows.Application.Current.MainWindow, this.Source.Message, this.Caption, this.Buttons, this.Icon);
        }
    }
}
