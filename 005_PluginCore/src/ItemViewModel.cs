/*
 * A bindable item model for a WPF view, exposing an icon, a status text, a detail text and a flag
 * for showing the detail. Each setter stores the new value and raises PropertyChanged with the
 * property's name only when the value differs, so bindings refresh without redundant
 * notifications.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System;

public sealed class ItemViewModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged(string propertyName)
    {
        // With no subscribers the event is null, so nothing is raised.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public ImageSource IconPath
    {
        get
        {
            return _iconPath;
        }
        set
        {
            // ImageSource is compared by reference here, so a distinct but identical image still
            // notifies.
            if (_iconPath == value)
            {
                return;
            }

            _iconPath = value;
            // The string must match the property name exactly, or bound controls will not update.
            NotifyPropertyChanged("IconPath");
        }
    }

    public string Status
    {
        get
        {
            return _status;
        }
        set
        {
            if (_status == value)
            {
                return;
            }

            _status = value;
            NotifyPropertyChanged("Status");
        }
    }

    public bool ShowDetail
    {
        get
        {
            return _showDetail;
        }
        set
        {
            if (_showDetail == value)
            {
                return;
            }

            _showDetail = value;
            NotifyPropertyChanged("ShowDetail");
        }
    }

    public string Detail
    {
        get
        {
            return _detail;
        }
        set
        {
            if (_detail == value)
            {
                return;
            }

            _detail = value;
            NotifyPropertyChanged("Detail");
        }
    }

    private ImageSource _iconPath;

    private string _status;

    private bool _showDetail;

    private string _detail;
}
