/*
 * Bindable list item holding an icon, a status text, detail text and a flag for showing the
 * detail. Each setter ignores an unchanged value and otherwise raises PropertyChanged with the
 * property's name.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;
using System.Security.Policy;

public sealed class ItemViewModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// 屬性更新時，雙向繫結的界面及時更新。
    /// </summary>
    private void OnPropertyChanged(string propertyName)
    {
        if (this.PropertyChanged != null)
        {
            var handler = this.PropertyChanged;
            var sender = this;
            handler(sender, new PropertyChangedEventArgs(propertyName));
        }
    }

    private ImageSource iconPath;

    public ImageSource IconPath
    {
        get { return iconPath; }
        set
        {
            // ImageSource is compared by reference, so an equal but distinct image still raises
            // the event.
            if (iconPath == value)
                return;

            iconPath = value;
            // The name passed must match the property name exactly, or bindings will not refresh.
            this.OnPropertyChanged("IconPath");
        }
    }

    private string status;

    public string Status
    {
        get { return status; }
        set
        {
            // Strings compare by value, so assigning the same text raises nothing.
            if (status == value)
                return;

            status = value;
            OnPropertyChanged("Status");
        }
    }

    private bool showDetail;

    public bool ShowDetail
    {
        get { return showDetail; }
        set
        {
            if (showDetail == value)
                return;

            showDetail = value;
            OnPropertyChanged("ShowDetail");
        }
    }

    private string detail;

    public string Detail
    {
        get { return detail; }
        set
        {
            if (detail == value)
                return;

            detail = value;
            OnPropertyChanged("Detail");
        }
    }
}
