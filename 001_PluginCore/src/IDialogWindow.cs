/*
 * Window abstraction, hidden from COM, used as a modal dialog. Callers set title, minimum height,
 * width and SizeToContent, show it with ShowDialog2, can react to Closing, and can reach its
 * BrowserControl.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;

[ComVisible(false)]
public interface IDialogWindow
{
    string Title
    {
        get;
        set;
    }

    double MinHeight
    {
        get;
        set;
    }

    SizeToContent SizeToContent
    {
        get;
        set;
    }

    double Width
    {
        get;
        set;
    }

    event CancelEventHandler Closing;

    bool? ShowDialog2();

    bool? DialogResult
    {
        get;
        set;
    }

    void Close();

    BrowserControl GetContext();
}
