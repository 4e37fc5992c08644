using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// The add-in's registry of the web-view dialog windows that are open: WebViewHostWindow.CreateWindow
/// registers each window it makes, and a window leaves the registry when it closes.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
internal sealed class ServiceLocator
{
    private static readonly ServiceLocator instance = new ServiceLocator();

    private readonly List<IDialogWindow> windows = new List<IDialogWindow>();

    public static ServiceLocator GetInstance()
    {
        return instance;
    }

    public void Register(IDialogWindow window)
    {
        lock (windows)
        {
            windows.Add(window);
        }
        window.Closing += (object sender, CancelEventArgs e) =>
        {
            lock (windows)
            {
                windows.Remove(window);
            }
        };
    }
}
