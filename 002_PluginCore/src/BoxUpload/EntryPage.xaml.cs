/*
 * A WPF user control that runs a page-by-page wizard, with one page shown at a time. It holds an
 * ordered array of pages and gives each page the same UploadSession. The current position lives in
 * a nested view model set as DataContext. Navigation methods move that index, skipping pages whose
 * SkipPage is set, and the enabling and title properties read from the page at that index. The
 * view model derives visibility flags from the index and raises Changed, which the control passes
 * on as ViewInitialized.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BoxUpload
{
    /// <summary>
    /// Interaction logic for EntryPage.xaml
    /// </summary>
    public sealed partial class WizardView : UserControl
    {
        /// <summary>
        /// Array order defines what each index means; positions 0 and 1 are the cases the view
        /// model's visibility switch handles.
        /// </summary>
        internal IWizardPage[] Pages;

        /// <summary>
        /// The single session instance is handed to every page by reference, so SetOptions and the
        /// pages all see the same object.
        /// </summary>
        private UploadSession _options = new UploadSession();

        public WizardView()
        {
            InitializeComponent();
            // Built after InitializeComponent because the page fields are only assigned by the
            // XAML loading it triggers.
            Pages = new IWizardPage[] { BatchBuildingPage, ExportPage };
            // In design mode no view model is created and pages receive no session, so members
            // that read SelectedIndex would dereference a null view model there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                DataContext = new WizardViewModel();
                ViewInitialized?.Invoke(null, null);
                // Every Changed raised by this view model is re-raised as ViewInitialized through
                // ViewModel_Changed.
                GetViewModel().AddChanged(ViewModel_Changed);
                foreach (var page in Pages)
                {
                    page.Options = _options;
                }
            }
        }
        private event EventHandler Navigated;
        private event EventHandler ViewInitialized;

        public void AddNavigated(EventHandler handler) => Navigated += handler;

        public void RemoveNavigated(EventHandler handler) => Navigated -= handler;

        public void AddInitialized(EventHandler handler) => ViewInitialized += handler;

        public void RemoveInitialized(EventHandler handler) => ViewInitialized -= handler;

        public UploadSession GetOptions() => _options;

        public bool PrevEnabled => SelectedIndex > 0;

        /// <summary>
        /// The index check runs first so a negative index never reaches the array.
        /// </summary>
        public bool NextEnabled => SelectedIndex >= 0 && Pages[SelectedIndex].NextEnabled;

        public string Title => SelectedIndex < 0 ? "蝴蝶" : Pages[SelectedIndex].Title;

        /// <summary>
        /// A DataContext of another type throws InvalidCastException, and a null DataContext gives
        /// null, so callers then throw NullReferenceException.
        /// </summary>
        public WizardViewModel GetViewModel() => (WizardViewModel)DataContext;

        /// <summary>
        /// The Changed handler attached in the constructor stays on the old model, so changes on
        /// the replacement are not forwarded as ViewInitialized.
        /// </summary>
        public void SetViewModel(WizardViewModel viewModel)
        {
            DataContext = viewModel;
        }

        /// <summary>
        /// No range check here, so an index outside Pages makes the indexing properties throw.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return GetViewModel().SelectedIndex;
            }
            set
            {
                GetViewModel().SelectedIndex = value;
            }
        }

        /// <summary>
        /// Like the other properties, checks for a negative index first.
        /// </summary>
        public bool ExportEnabled => SelectedIndex >= 0 && Pages[SelectedIndex] is SummaryPage;

        public bool CancelEnabled => true;

        private void ViewModel_Changed(object sender, EventArgs e)
        {
            RaiseInitialized(null, null);
        }

        /// <summary>
        /// From index 0 with Pages[1].SkipPage false, next becomes 1. Skipped pages are passed
        /// over, so a page that is not skipped must follow, or indexing runs past the array.
        /// </summary>
        private void GoToNextPage()
        {
            int next = SelectedIndex + 1;
            while (Pages[next].SkipPage) next++;
            SelectedIndex = next;
            // Raised after the index is stored, so handlers read the new position.
            Navigated?.Invoke(null, null);
            if (SelectedIndex >= 0)
            {
                Pages[SelectedIndex].Deactivate();
            }
        }
        private void RaiseInitialized(object _, EventArgs __)
        {
            if (ViewInitialized != null) ViewInitialized(null, null);
        }

        public void Confirm()
        {
            if (SelectedIndex < 0) return;
            Pages[SelectedIndex].Activate();
        }
        /// <summary>
        /// Unlike GoToPreviousPage, this skips nothing and has no lower bound. From 0 it reaches
        /// -1, where Title falls back and Next and Export report false.
        /// </summary>
        public void GoBack()=> SelectedIndex--;

        public void SetOptions(FormatProfile options)
        {
            GetOptions().AuthContext = options;
        }



        /// <summary>
        /// From index 2 with page 1 skipped, prev goes 1 then 0 and stops. Page 0 is taken even if
        /// skipped, and from 0 or below Math.Max keeps 0.
        /// </summary>
        public void GoToPreviousPage()
        {
            int prev = Math.Max(0, SelectedIndex - 1);
            while (prev > 0 && Pages[prev].SkipPage) prev--;
            SelectedIndex = prev;
        }


        public sealed class WizardViewModel : INotifyPropertyChanged
        {
            private bool _nextReady = false;

            private bool _batchBuildingSelectionVisible = false;
            private bool _confirmStartVisible = false;
            private int _selectedIndex;

            /// <summary>
            /// Runs the flag logic once so index 0 starts with BatchBuildingSelectionVisible true.
            /// No Changed subscriber exists yet.
            /// </summary>
            public WizardViewModel()
            {
                SelectedIndexChanged();
            }

            private event EventHandler Changed;

            public event PropertyChangedEventHandler PropertyChanged;

            public void AddChanged(EventHandler handler) => Changed += handler;

            public void RemoveChanged(EventHandler handler) => Changed -= handler;

            private void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            public bool NextReady {
                get => _nextReady;
                set
                {
                    // The equality guard avoids a notification when the value is unchanged.
                    if (_nextReady == value) return;
                    _nextReady = value;
                    // The decoded text is the property name sent to bindings.
                    OnPropertyChanged(StringResolver.Decode(344075747));
                }
            }



            public bool BatchBuildingSelectionVisible {
                get => _batchBuildingSelectionVisible;
                set
                {
                    if (_batchBuildingSelectionVisible == value) return;
                    _batchBuildingSelectionVisible = value;
                    OnPropertyChanged(StringResolver.Decode(344075283));
                }
            }
            public bool ConfirmStartVisible {
                get => _confirmStartVisible;
                set
                {
                    if (_confirmStartVisible == value) return;
                    _confirmStartVisible = value;
                    OnPropertyChanged(StringResolver.Decode(344075319));
                }
            }
            public int SelectedIndex {
                get => _selectedIndex;
                set
                {
                    if (_selectedIndex == value) return;
                    _selectedIndex = value;
                    // This notification fires before the flags are recomputed, so handlers still
                    // see the previous index's flags.
                    OnPropertyChanged("SelectedIndex");
                    SelectedIndexChanged();
                }
            }

            private void SelectedIndexChanged()
            {
                // Both flags are cleared first so at most one is true; any index other than 0 or 1
                // leaves both false.
                BatchBuildingSelectionVisible = false;
                ConfirmStartVisible = false;

                switch (SelectedIndex)
                {
                    case 0:
                        BatchBuildingSelectionVisible = true;
                        break;
                    case 1:
                        ConfirmStartVisible = true;
                        break;
                    default:
                        break;
                }

                // Raised on every index change, even when neither flag changed.
                Changed?.Invoke(this, null);
            }
        }
    }
}
