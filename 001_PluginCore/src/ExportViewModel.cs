/*
 * Bindable state for an export view: a logo image, the collection of export models, a status list
 * and the selected model index. The setters for the logo, the statuses and the index raise
 * PropertyChanged only when the new value differs, so assigning the same value again is silent.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

public sealed class ExportViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Extends AnalysisViewModel with one ElementRequest held in Value.
    /// </summary>
    public sealed class ExportModel : AnalysisViewModel
    {
        public ElementRequest Value;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected void OnPropertyChanged(string propertyName)
    {
        // The handler is copied first, so a subscriber removed between the null check and the call
        // cannot lead to a null invocation.
        PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
        if (propertyChanged != null)
        {
            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private ImageSource logo;

    private ObservableCollection<ExportModel> exportModels;

    private ObservableCollection<ItemViewModel> statuses;

    private int modelIndex;

    public ImageSource CalbedexLogo
    {
        get
        {
            return this.logo;
        }

        set
        {
            if (this.logo == value)
            {
                return;
            }

            this.logo = value;
            this.OnPropertyChanged(ResourceStrings.hws(445985953));
        }
    }

    public ObservableCollection<ExportModel> ExportModels
    {
        get
        {
            return this.exportModels;
        }

        set
        {
            // Unlike the other setters, this one raises no PropertyChanged, so a replaced
            // collection is not announced to bindings; changes inside the collection still reach
            // them through its own events.
            this.exportModels = value;
        }
    }

    public ObservableCollection<ItemViewModel> Statuses
    {
        get
        {
            return this.statuses;
        }

        set
        {
            if (this.statuses == value)
            {
                return;
            }

            this.statuses = value;
            this.OnPropertyChanged(ResourceStrings.hws(445993345));
        }
    }

    public int ModelIndex
    {
        get
        {
            return this.modelIndex;
        }

        set
        {
            if (this.modelIndex == value)
            {
                return;
            }

            this.modelIndex = value;
            this.OnPropertyChanged(ResourceStrings.hws(445993362));
        }
    }
}
