namespace SetupWizard {
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Threading;
    using Autodesk.Revit.DB;
    using PluginCore.RPC;

    // Wizard page for choosing what gets exported
    public sealed class ExportSettingsPage : UserControl, IExportPage, IComponentConnector {
        internal ListBox SheetListBox;

        // Default constructor
        public ExportSettingsPage() {
            InitializeComponent();

            SetViewModel(new SheetSetSelectionViewModel());

            GetViewModel().PropertyChanged += (sender, e) => {
                var propertyName = e.PropertyName;
                if (propertyName == nameof(SheetSetSelectionViewModel.BasicsChecked) ||
                    propertyName == nameof(SheetSetSelectionViewModel.SheetsChecked) ||
                    propertyName == nameof(SheetSetSelectionViewModel.ViewsChecked)) {
                    StateChanged?.Invoke(sender, e);
                }
            };
        }

        public ExportOptions GetOptions() {
            return GetViewModel().options;
        }

        public ExportOptions Options {
                set {
                    GetViewModel().options = value;
                }
        }

        public string Title {
            get {
                return "Configure Exports";
            }
        }

        public SheetSetSelectionViewModel GetViewModel() {
            return (SheetSetSelectionViewModel)DataContext;
        }

        public void SetViewModel(SheetSetSelectionViewModel viewModel) {
            DataContext = viewModel;
        }

        // Property to control the "Next" button state
        public bool NextEnabled {
            get {
                return GetViewModel().NextEnabled;
            }
        }

        public bool SkipPage {
            get {
                return GetOptions().mwe;
            }
        }

        public void QueueLoad() {
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadFromDocument), Dispatcher);
        }

        public event ExportFinishedHandler RefreshRequested;
        public event EventHandler StateChanged;

        public void CommitSelection() {
            if (RefreshRequested != null) {
                GetOptions().mwi = GetViewModel().ViewsChecked;
                GetOptions().mwg = GetViewModel().BasicsChecked;
                GetOptions().mwj = GetViewModel().SheetsChecked;
                GetOptions().mwk = null;
                GetOptions().mxa.Clear();
                GetOptions().mwz.Clear();
                if (GetViewModel().SelectedRoomPhaseIndex != 0) {
                    GetOptions().mwl = GetViewModel().RoomPhases != null && GetViewModel().RoomPhases.Count > 2 && GetViewModel().SelectedRoomPhaseIndex > 1 ? GetViewModel().RoomPhases[GetViewModel().SelectedRoomPhaseIndex] : null;
                    GetOptions().mwm = GetViewModel().DesignOptionsEnabled == Visibility.Visible && GetViewModel().SelectedDesignOptionIndex > 0 ? GetViewModel().DesignOptions[GetViewModel().SelectedDesignOptionIndex] : null;
                } else {
                    GetOptions().mwh = false;
                }
                if (GetViewModel().SheetsChecked && GetViewModel().SheetsSetsChecked) {
                    GetOptions().mwk = new List<string>();
                    foreach (object item in SheetListBox.SelectedItems) {
                        GetOptions().mwk.Add(item.ToString());
                    }
                }
                RefreshRequested();
            }
        }

        private void HandlePathsChange(object sender, SelectionChangedEventArgs e) {
            GetViewModel().DeleteEnabled = (e.Source as ListBox).SelectedItems.Count > 0;
        }

        private bool _contentLoaded;

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocator = new Uri("/AlroVan;component/forms/selecturl.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
            case 1:
                this.SheetListBox = (ListBox)target;
                this.SheetListBox.SelectionChanged += this.HandlePathsChange;
                return;
            case 2:
                ((Button)target).Click += (object sender, RoutedEventArgs e) => {
                    foreach (ViewSheetSet sheetSet in RevitViewHelper.hig(GetOptions().mxv()).ToArray()) {
                        if (SheetListBox.SelectedItems.Contains(sheetSet.Name)) {
                            GetOptions().mxv().Delete(sheetSet.Id);
                        }
                    }
                    GetViewModel().RefreshSheetSets();
                };
                return;
            }
            this._contentLoaded = true;
        }

        public sealed class SheetSetSelectionViewModel : INotifyPropertyChanged {
            public ExportOptions options;
            private DateTime? modelUploadDate;
            private Visibility _designOptionsEnabled = Visibility.Collapsed;
            private int _selectedDesignOptionIndex;
            private List<string> _designOptions; // List of design options

            // Function to invoke a property changed event
            private void DoPropertyChanged(string propertyName) {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null) {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            // Index of the selected RoomPhase
            private int _selectedRoomPhaseIndex;
            public int SelectedRoomPhaseIndex {
                get => _selectedRoomPhaseIndex;
                set {
                    if (value == _selectedRoomPhaseIndex)
                    {
                        return;
                    }
                        _selectedRoomPhaseIndex = value;
                        DoPropertyChanged(nameof(SelectedRoomPhaseIndex));
                }
            }

            private List<string> _roomPhases;
            public List<string> RoomPhases {
                get => _roomPhases;
                set {
                    if(value != _roomPhases) {
                        _roomPhases = value;
                        DoPropertyChanged(nameof(RoomPhases));
                    }
                }
            }

            // Visibility state of design options (visible when multiple options exist)
            public Visibility DesignOptionsEnabled {
                get => _designOptionsEnabled;
                set {
                    _designOptionsEnabled = value;
                    DoPropertyChanged(nameof(DesignOptionsEnabled));
                }
            }

            // Index of the selected design option
            public int SelectedDesignOptionIndex {
                get => _selectedDesignOptionIndex;
                set {
                    if(value != _selectedDesignOptionIndex) {
                        _selectedDesignOptionIndex = value;
                        DoPropertyChanged(nameof(SelectedRoomPhaseIndex));
                    }
                }
            }

            // List of design options
            public List<string> DesignOptions {
                get => _designOptions;
                set {
                    if(value != _designOptions) {
                        _designOptions = value;
                        DoPropertyChanged(nameof(DesignOptions));
                    }
                }
            }

            // Property for basics status
            public string BasicsText => "Compare Basics" + (!BasicsEnabled ? "" : " (" + modelUploadDate.Value.ToLocalTime().ToString("dd/MM/yyyy HH:mm") + ")");

            private bool _basicsChecked;
            public bool BasicsChecked {
                get => _basicsChecked;
                set {
                    if(value != _basicsChecked) {
                        _basicsChecked = value;
                        DoPropertyChanged(nameof(BasicsChecked));
                    }
                }
            }

            // Boolean to track basics enabled state
            private bool _basicsEnabled;
            public bool BasicsEnabled {
                get => _basicsEnabled;
                set {
                    if(value != _basicsEnabled) {
                        _basicsEnabled = value;
                        DoPropertyChanged(nameof(BasicsEnabled));
                    }
                }
            }

            // Update checks for views based on whether they are enabled
            private bool _viewsChecked;
            public bool ViewsChecked {
                get => _viewsChecked && ViewsEnabled;
                set {
                    if(value != _viewsChecked) {
                        _viewsChecked = value;
                        DoPropertyChanged(nameof(ViewsChecked));
                    }
                }
            }

            // Update checks for sheets based on whether they're enabled
            private bool _sheetsChecked;
            public bool SheetsChecked {
                get => _sheetsChecked && SheetsEnabled;
                set {
                    if(value != _sheetsChecked) {
                        _sheetsChecked = value;
                        DoPropertyChanged(nameof(SheetsChecked));

                        if(!_sheetsChecked) {
                            // Uncheck SheetsSets if SheetsChecked unchecked
                            SheetsSetsChecked = _sheetsChecked;
                        }
                    }
                }
            }

            // Update checks for sheet sets split
            private bool _sheetsSetsChecked;
            public bool SheetsSetsChecked {
                get => _sheetsSetsChecked && SheetsEnabled;
                set {
                    if(value != _sheetsSetsChecked) {
                        _sheetsSetsChecked = value;
                        DoPropertyChanged(nameof(SheetsSetsChecked));
                        DoPropertyChanged(nameof(DeleteEnabled));
                    }
                }
            }

            // Update delete button
            private bool _deleteEnabled;
            public bool DeleteEnabled {
                get => _deleteEnabled && SheetsSetsChecked;
                set {
                    if(value != _deleteEnabled) {
                        _deleteEnabled = value;
                        DoPropertyChanged(nameof(DeleteEnabled));
                    }
                }
            }

            private List<string> _allSheetSets;
            public List<string> AllSheetSets {
                get => _allSheetSets;
                set {
                    if(value != _allSheetSets) {
                        _allSheetSets = value;
                        DoPropertyChanged(nameof(AllSheetSets));
                    }
                }
            }

            // Property for views enabled
            private bool _viewsEnabled;
            public bool ViewsEnabled {
                get => _viewsEnabled;
                set {
                    if(value != _viewsEnabled) {
                        _viewsEnabled = value;
                        DoPropertyChanged(nameof(ViewsEnabled));
                    }
                }
            }

            // Property for sheets enabled
            private bool _sheetsEnabled;
            public bool SheetsEnabled {
                get => _sheetsEnabled;
                set {
                    if(value != _sheetsEnabled) {
                        _sheetsEnabled = value;
                        DoPropertyChanged(nameof(SheetsEnabled));
                    }
                }
            }

            // NextEnabled condition based on viewsChecked, sheetsChecked and basicsChecked
            public bool NextEnabled {
                get {
                    if (ViewsChecked || SheetsChecked || BasicsChecked)
                    {
                        return true;
                    }
                    return false;
                }
            }

            internal void RefreshSheetSets() {
                // Collect sheet set names
                List<ViewSheetSet> viewSheets = RevitViewHelper.hig(options.mxv());
                AllSheetSets = viewSheets.Select(sheet => sheet.Name).ToList();
            }

            public void LoadFromDocument(Object state)
            {
                SheetsEnabled = options.mvq;
                ViewsEnabled = options.mvp;

                bool hasNoSheetsOrViews = false;

                //Get info from Revit and server
                RevitExportService exportService = options.mxw();
                try
                {
                    DrawingExportSettings drawSettings = exportService.GetDrawingExportSettings(options.mvv, options.mvx);
                    modelUploadDate = drawSettings.BuildingModel?.MainUpload?.UploadedDate;
                    if (modelUploadDate.HasValue)
                    {
                        hasNoSheetsOrViews = drawSettings.Sheets.Count == 0 && drawSettings.Views.Count == 0;
                        var rvtDate = modelUploadDate.Value;
                        var sheetsDate = drawSettings.Sheets.Count > 0 ? drawSettings.Sheets.Max(fragment => fragment.UploadedDate) : (DateTime?)null;
                        var viewsDate = drawSettings.Views.Count > 0 ? drawSettings.Views.Max(on => on.UploadedDate) : (DateTime?)null;

                        if (sheetsDate.HasValue && sheetsDate.Value > rvtDate)
                        {
                            rvtDate = sheetsDate.Value;
                        }
                        if (viewsDate.HasValue && viewsDate.Value > rvtDate)
                        {
                            rvtDate = viewsDate.Value;
                        }

                        SheetsChecked = drawSettings.Sheets.Count > 0 && sheetsDate.Value >= rvtDate && options.mvq;
                        ViewsChecked = drawSettings.Views.Count > 0 && viewsDate.Value >= rvtDate && options.mvp;
                    }
                }
                catch
                {
                }

                ((Dispatcher)state).Invoke(new System.Windows.Forms.MethodInvoker(() => {
                    RefreshSheetSets();
                    String modelId = options.mxv().ProjectInformation.UniqueId.ToString();
                    BasicsEnabled = options.mvo == modelId && modelUploadDate.HasValue;
                    BasicsChecked = BasicsChecked ? true : !BasicsEnabled || hasNoSheetsOrViews;
                    List<string> roomPhases = new List<string> { "Exclude", "Latest" };
                    roomPhases.AddRange(from phase in new FilteredElementCollector(options.mxv()).WherePasses(new ElementClassFilter(typeof(Phase))).OfType<Phase>() select phase.Name);
                    RoomPhases = roomPhases;
                    SelectedRoomPhaseIndex = 1;
                    List<string> list = new List<string> { "Primary" };
                    list.AddRange(from phase in new FilteredElementCollector(options.mxv()).WherePasses(new ElementClassFilter(typeof(DesignOption))).OfType<DesignOption>() select phase.Name);
                    if (list.Count > 1)
                    {
                        DesignOptions = list;
                        DesignOptionsEnabled = Visibility.Visible;  // Correctly show design options only if there are multiple
                    }
                    DoPropertyChanged("SelectedPathIndex");
                }));
            }
        }
    }
}
