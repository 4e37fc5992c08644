[System.Runtime.InteropServices.ComVisible(false)]
public interface IDialogWindow
{
    string Title { get; set; }
    double MinHeight { get; set; }
    System.Windows.SizeToContent SizeToContent { get; set; }
    double Width { get; set; }
    event System.ComponentModel.CancelEventHandler Closing;
    bool? ShowDialog();
    bool? DialogResult { get; set; }
    void Close();
    ViewContent GetContent();
}
