/*
 * Runs an action synchronously on the WPF application's dispatcher, blocking the caller until it
 * finishes; with no current Application the action is silently skipped.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

[ComVisible(false)]
public static class UiThread
{
    public static void RunOnUiThread(Action action)
    {
        Application current = Application.Current;
        
        if (current == null)
        {
            return;
        }

        current.Dispatcher.Invoke(action);
    }
}
