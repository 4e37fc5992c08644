using System.Runtime.InteropServices;
using System.ComponentModel;

[ComVisible(false)]
public interface IDialogWindow
{
    string Title { get; set; }
    double MinHeight { get; set; }
    System.Windows.SizeToContent SizeToContent { get; set; }
    double Width { get; set; }
    event CancelEventHandler Closing;
    bool? ShowDialog();
    bool? DialogResult { get; set; }
    /// <summary>
    /// Named Close2 to stand apart from the Close of the window class.
    /// </summary>
    void Close2();
    ServiceWebView GetViewModel();
}
