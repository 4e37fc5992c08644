/*
 * Abstraction over a modal window, hidden from COM, with title, sizing, a nullable dialog result,
 * explicit close and content access.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;

[ComVisible(false)]
public interface IDialogWindow
{
    string Title { get; set; }
    double MinHeight { get; set; }
    SizeToContent SizeToContent { get; set; }
    double Width { get; set; }
    /// <summary>
    /// Closing uses CancelEventHandler, so a handler can set Cancel to stop the window from
    /// closing.
    /// </summary>
    event CancelEventHandler Closing;
    bool? ShowDialog();
    bool? DialogResult { get; set; }
    void CloseDialog();
    ContentModel GetContent();
}
