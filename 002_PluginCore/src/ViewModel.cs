/*
 * Holds bindable state for an export view: a logo image, export model items, status items and a
 * selected index. The logo, status and index setters skip unchanged values and raise
 * PropertyChanged otherwise.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

public sealed class ViewModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;
    [NotifyPropertyChangedInvocator]
    protected void RaisePropertyChanged(string name) => PropertyChanged?.Invoke(
        this, new PropertyChangedEventArgs(name));

    /// <summary>
    /// Each export entry carries its request in the public Data field.
    /// </summary>
    public sealed class ExportModelItem : AnalysisViewModel
    {
        public ElementRequest Data;
    }

    private ImageSource calbedexLogo;
    private ObservableCollection<ExportModelItem> _exportModels;
    private ObservableCollection<ItemViewModel> statuses;
    private int modelIndex = 0;

    public ImageSource CalbedexLogo
    {
        get => calbedexLogo;
        set
        {
            // The comparison is by reference, so a different but equal image still raises the
            // notification.
            if (ReferenceEquals(calbedexLogo, value)) { return; }
            calbedexLogo = value;
            RaisePropertyChanged(nameof(CalbedexLogo));
        }
    }
    public ObservableCollection<ExportModelItem> ExportModels
    {
        get => _exportModels;
        set
        {
            // Replacing the collection raises no notification, and bindings see only changes made
            // inside the existing ObservableCollection.
            _exportModels = value;
        }
    }
    public ObservableCollection<ItemViewModel> Statuses
    {
        get => statuses;
        set
        {
            // The getter returns the same field, so this is the usual reference check.
            if (ReferenceEquals(Statuses, value)) { return; }
            statuses = value;
            RaisePropertyChanged(nameof(Statuses));
        }
    }
    public int ModelIndex
    {
        get => modelIndex;
        set
        {
            // Setting the current index again does nothing.
            if (modelIndex == value) { return; }
            modelIndex = value;
            RaisePropertyChanged(nameof(ModelIndex));
        }
    }
}
