using System;
using System.Diagnostics;
using System.Timers;
using System.Windows;

/// <summary>
/// Shows the add-in's WPF windows at a given screen position, and closes other programs' windows
/// whose title matches while an export runs.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class DialogService
{
    private static readonly DialogService instance = new DialogService();

    public static DialogService GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Without a position the window keeps its own start-up location.
    /// </summary>
    private static void Place(Window window, int? left, int? top)
    {
        if (left.HasValue && top.HasValue)
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = left.Value;
            window.Top = top.Value;
        }
    }

    /// <summary>
    /// Waits until the window closes: the window stack's callers read the choice made in it
    /// (a site, a building model) as soon as this returns.
    /// </summary>
    public void ShowWindow(Window window, int? left, int? top)
    {
        Place(window, left, top);
        window.ShowDialog();
    }

    public bool? ShowDialog(Window window, int? left, int? top)
    {
        Place(window, left, top);
        return window.ShowDialog();
    }

    public void ActivateWindow(Window window)
    {
        window?.Activate();
    }

    /// <summary>
    /// Every half second, asks each process whose main window title matches to close that window.
    /// The caller stops the returned timer when the watch is over.
    /// </summary>
    public Timer StartWindowWatcher(Func<string, bool> titleMatches)
    {
        Timer timer = new Timer(500);
        timer.Elapsed += (sender, e) =>
        {
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    string title = process.MainWindowTitle;
                    if (!string.IsNullOrEmpty(title) && titleMatches(title))
                    {
                        process.CloseMainWindow();
                    }
                }
                catch (Exception)
                {
                    // The process may have ended or be inaccessible; it is skipped.
                }
                finally
                {
                    process.Dispose();
                }
            }
        };
        timer.Start();
        return timer;
    }
}
