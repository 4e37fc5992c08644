/*
 * Holds the state a WPF view binds to during an analysis: a logo image, the success, processing
 * and preview flags, a progress text and a collection of item view models. It notifies bindings
 * through INotifyPropertyChanged. Each setter returns early when the new value equals the stored
 * one, so listeners hear only real changes. Otherwise it stores the value and raises
 * PropertyChanged with a name obtained from StringResolver.Decode.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

/// <summary>
/// Class that is used to bind UI with code for work
/// </summary>
public class AnalysisViewModel : INotifyPropertyChanged
{
    private ImageSource logo;

    private bool success;

    private bool processing;

    private bool previewReady;

    private string processingText;

    private ObservableCollection<ItemViewModel> statuses;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Does nothing when no handler is subscribed, so setters can run before any binding attaches.
    /// </summary>
    private void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged == null)
        {
            return;
        }
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    public ImageSource CalbedexLogo
    {
        get
        {
            return logo;
        }
        set
        {
            // ImageSource has no value equality here, so this compares references: a different
            // object showing the same picture still raises the notification.
            if (logo == value)
            {
                return;
            }
            logo = value;
            OnPropertyChanged(StringResolver.Decode(344078965));
        }
    }

    public bool Success
    {
        get
        {
            return success;
        }
        set
        {
            if (success == value)
            {
                return;
            }
            success = value;
            OnPropertyChanged(StringResolver.Decode(344086942));
        }
    }

    public bool Processing
    {
        get
        {
            return processing;
        }
        set
        {
            if (processing == value)
            {
                return;
            }
            processing = value;
            OnPropertyChanged(StringResolver.Decode(344086920));
        }
    }

    public bool PreviewReady
    {
        get
        {
            return previewReady;
        }
        set
        {
            if (previewReady == value)
            {
                return;
            }
            previewReady = value;
            OnPropertyChanged(StringResolver.Decode(344086975));
        }
    }

    public string ProcessingText
    {
        get
        {
            return processingText;
        }
        set
        {
            // String == compares content, so assigning an equal string, or null over null, raises
            // nothing.
            if (processingText == value)
            {
                return;
            }
            processingText = value;
            OnPropertyChanged(StringResolver.Decode(344086956));
        }
    }

    public ObservableCollection<ItemViewModel> Statuses
    {
        get
        {
            return statuses;
        }
        set
        {
            // Only replacing the whole collection notifies here; adding or removing items is
            // signalled by ObservableCollection's own CollectionChanged.
            if (statuses == value)
            {
                return;
            }
            statuses = value;
            OnPropertyChanged(StringResolver.Decode(344088405));
        }
    }
}
