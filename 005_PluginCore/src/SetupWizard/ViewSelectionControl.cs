using Autodesk.Revit.DB;
using PluginCore.RPC;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using w = System.Windows;
using Text = System.Text;

namespace SetupWizard
{
    /// <summary>
    /// Interaction logic for ViewSelectionControl.xaml
    /// </summary>
    public sealed class ViewSelectionControl : UserControl, IExportPage, IComponentConnector, IStyleConnector
    {
        private int refreshCount;

        internal ComboBox disciplineComboBox;

        internal System.Windows.Controls.TextBox filterTextBox;

        internal ComboBox subDisciplineComboBox;

        internal CheckBox selectAllCheckBox;

        internal CheckBox extraCheckBox;

        internal System.Windows.Controls.Button selectViewsButton;

        internal System.Windows.Controls.Button addParameterButton;

        internal DataGrid viewsDataGrid;

        private bool contentLoaded;

        /// <summary>
        /// Occurs when the wizard should navigate to the next page.
        /// </summary>
        public event ExportFinishedHandler ExportRequested;

        /// <summary>
        /// Occurs when the enabled state of the next button changes.
        /// </summary>
        public event EventHandler NextEnabledChanged;

        public ViewSelectionControl()
        {
            InitializeComponent();
            this.SetViewModel(new ExportViewModel());
            this.GetViewModel().AddNextEnabledHandler(delegate(object a, EventArgs b)
            {
                if (this.NextEnabledChanged != null)
                {
                    this.NextEnabledChanged(a, b);
                }
            });
            this.GetViewModel().PropertyChanged += new PropertyChangedEventHandler(delegate(object a, PropertyChangedEventArgs b)
            {
                if (b.PropertyName == "ListRefresh")
                {
                    this.RefreshPreview();
                }
            });
        }

        public ExportOptions Options
        {
            set
            {
                this.GetViewModel().Options = value;
            }
        }

        public string Title
        {
            get
            {
                return (!this.GetViewModel().SheetMode) ? "Views to Models" : "Sheets to Drawings";
            }
        }

        public bool NextEnabled
        {
            get
            {
                return this.GetViewModel().NextEnabled;
            }
        }

        public bool SkipPage
        {
            get
            {
                if (this.GetViewModel().Options.mwe)
                {
                    return true;
                }
                if (this.GetViewModel().SheetMode)
                {
                    return !this.GetViewModel().Options.mwj || !this.GetViewModel().Options.mvq;
                }
                return !this.GetViewModel().Options.mwi || !this.GetViewModel().Options.mvp;
            }
        }

        public void CommitSelection()
        {
            if (this.ExportRequested != null)
            {
                ExportRequest request = new ExportRequest();
                request.keyBytes = Text.Encoding.UTF8.GetBytes(this.GetViewModel().Options.mwd);
                List<ExportOptions.ExportItem> source = this.GetViewModel().List.Where(new Func<ExportViewModel.ViewItem, bool>(SelectionPredicates.instance.IsItemSelected)).Select(new Func<ExportViewModel.ViewItem, ExportOptions.ExportItem>(request.ToViewRecord)).ToList<ExportOptions.ExportItem>();
                if (this.SheetMode)
                {
                    this.GetViewModel().Options.mwz = source;
                    this.GetViewModel().Options.mwt = this.GetViewModel().UseColors;
                }
                else
                {
                    this.GetViewModel().Options.mxa = source;
                    this.GetViewModel().Options.mwu = this.GetViewModel().UseColors;
                }
                if (this.GetViewModel().ExistingUploads != null && this.GetViewModel().ExistingUploads.Count > 0)
                {
                    this.GetViewModel().Options.mxf = this.GetViewModel().ExistingUploads;
                }
                SiteRestrictions siteRestrictions;
                if (!this.GetViewModel().Options.mwj || this.SheetMode)
                {
                    siteRestrictions = this.GetViewModel().Options.mxw().lin(this.GetViewModel().Options.mvv, new int?(this.GetViewModel().Options.mvx));
                    if (siteRestrictions == null)
                    {
                        w.MessageBox.Show("Not Authorized to View Models");
                        return;
                    }
                    string message;
                    if (SiteIndex.ktq(this.GetViewModel().Options, siteRestrictions, out message))
                    {
                        System.Windows.Forms.MessageBox.Show(message);
                        return;
                    }
                }
                ExportOptions.FormatSettings settings = this.SheetMode ? this.GetViewModel().Options.mwp : this.GetViewModel().Options.mwo;
                settings.myc = this.GetViewModel().ConstantDisciplineValue;
                settings.myb = this.GetViewModel().DisciplineName;
                settings.myd = this.GetViewModel().SubDisciplineName;
                List<string> list = this.SheetMode ? this.GetViewModel().Options.mxh : this.GetViewModel().Options.mxg;
                list.Clear();
                if (this.GetViewModel().Extra1Visible)
                {
                    list.Add(this.GetViewModel().Extra1Name);
                }
                if (this.GetViewModel().Extra2Visible)
                {
                    list.Add(this.GetViewModel().Extra2Name);
                }
                this.ExportRequested();
            }
        }

        public void OnRefreshRequested()
        {
            this.RefreshPreview();
        }

        /// <summary>
        /// force a full list refresh
        /// </summary>
        public void RefreshPreview()
        {
            this.refreshCount = 0;
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().LoadViews), base.Dispatcher);
        }

        public static string StripAfterMarker(string name)
        {
            if (name != null && name.Contains(" ("))
            {
                name = name.Substring(0, name.IndexOf(" ("));
            }
            return name;
        }

        private void OnAddParameterClick(object sender, RoutedEventArgs e)
        {
            ParameterPickerWindow picker = new ParameterPickerWindow(this.GetViewModel().ViewParametersRaw);
            w.Point point = base.PointToScreen(new w.Point(100.0, 50.0));
            picker.Left = point.X;
            picker.Top = point.Y;
            WindowManager.bqo().bqv(picker, null, null);
            if (picker.mmb() < 0)
            {
                return;
            }
            if (!this.GetViewModel().Extra1Visible)
            {
                this.GetViewModel().Extra1Visible = true;
                this.GetViewModel().Extra1Name = this.GetViewModel().ViewParametersRaw[picker.mmb()];
            }
            else if (!this.GetViewModel().Extra2Visible)
            {
                this.GetViewModel().Extra2Visible = true;
                this.GetViewModel().Extra2Name = this.GetViewModel().ViewParametersRaw[picker.mmb()];
            }
            this.RefreshPreview();
        }

        private void OnSelectViewsClick(object sender, RoutedEventArgs e)
        {
            SheetSetDialog dialog = new SheetSetDialog();
            IEnumerable<ExportViewModel.ViewItem> source = from x in this.GetViewModel().List
            where x.IsSelected
            select x;
            dialog.ElementIds = source.Select(new Func<ExportViewModel.ViewItem, int>(SelectionPredicates.instance.GetElementId)).ToArray<int>();
            dialog.LoadSheetSets(this.GetViewModel().Options.mxv());
            if (dialog.ElementIds.Length > 0)
            {
                WindowManager.bqo().bqv(dialog, null, null);
            }
        }

        private void OnColumnMenuOpened(object sender, RoutedEventArgs e)
        {
            ContextMenu contextMenu = sender as ContextMenu;
            DataGridColumnHeader dataGridColumnHeader = (sender as ContextMenu).PlacementTarget as DataGridColumnHeader;
            bool onExtraColumn = dataGridColumnHeader != null && dataGridColumnHeader.DisplayIndex >= 9 && dataGridColumnHeader.DisplayIndex <= 10;
            bool canAddColumn = !this.GetViewModel().Extra1Visible || !this.GetViewModel().Extra2Visible;
            MenuItem menuItem = contextMenu.Items[0] as MenuItem;
            w.Visibility visibility = w.Visibility.Collapsed;
            if (canAddColumn)
            {
                visibility = w.Visibility.Visible;
            }
            menuItem.Visibility = visibility;
            (contextMenu.Items[1] as MenuItem).Visibility = ((!onExtraColumn) ? w.Visibility.Collapsed : w.Visibility.Visible);
            if (dataGridColumnHeader != null)
            {
                (contextMenu.Items[1] as MenuItem).Tag = dataGridColumnHeader.DisplayIndex - 9;
            }
            contextMenu.Visibility = ((!(canAddColumn | onExtraColumn)) ? w.Visibility.Collapsed : w.Visibility.Visible);
        }

        private void OnSelectCheckBoxClick(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            bool anyGridRowSelected = false;
            if (checkBox != null && checkBox.IsChecked != null)
            {
                foreach (object item in this.viewsDataGrid.SelectedItems)
                {
                    ExportViewModel.ViewItem row = item as ExportViewModel.ViewItem;
                    row.IsSelected = checkBox.IsChecked.Value;
                }
            }
            foreach (object item in this.viewsDataGrid.ItemsSource)
            {
                if ((item as ExportViewModel.ViewItem).IsSelected)
                {
                    anyGridRowSelected = true;
                    break;
                }
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().SetNextEnabled), anyGridRowSelected);
        }

        private void OnParameterSelectionChanged(object sender, SelectionChangedEventArgs sce)
        {
            ComboBox cb = (ComboBox)sender;
            bool anyGridRowSelected = false;
            if (this.viewsDataGrid.ItemsSource == null || sce.AddedItems.Count < 1)
            {
                return;
            }
            bool valueChanged = false;
            string text = (sce.AddedItems.Count == 0 || cb.SelectedIndex == 0) ? null : sce.AddedItems[0].ToString();
            ExportOptions.FormatSettings settings = this.SheetMode ? this.GetViewModel().Options.mwp : this.GetViewModel().Options.mwo;
            if (cb == this.disciplineComboBox)
            {
                if (text != null && cb.SelectedIndex == 0)
                {
                    text = null;
                }
                this.GetViewModel().ConstantDisciplineVisible = (cb.SelectedIndex == 0);
                if (!this.GetViewModel().ConstantDisciplineVisible)
                {
                    this.GetViewModel().ConstantDisciplineValue = null;
                }
                if (settings.myb != text)
                {
                    valueChanged = true;
                }
                settings.myb = text;
            }
            else
            {
                if (settings.myd != text)
                {
                    valueChanged = true;
                }
                settings.myd = text;
                settings.myc = this.GetViewModel().ConstantDisciplineValue;
            }
            if (valueChanged)
            {
                this.RefreshPreview();
            }
            foreach (object item in this.viewsDataGrid.ItemsSource)
            {
                if ((item as ExportViewModel.ViewItem).IsSelected)
                {
                    anyGridRowSelected = true;
                    break;
                }
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().SetNextEnabled), anyGridRowSelected);
        }

        private void OnPreviewClick(object sender, RoutedEventArgs e)
        {
            ExportViewModel.ViewItem item = (sender as System.Windows.Controls.Button).DataContext as ExportViewModel.ViewItem;
            if (item != null && item.elementId > 0)
            {
                ViewPreviewWindow preview = new ViewPreviewWindow(this.GetViewModel().Options.mxv(), this.GetViewModel().Options.mxv().GetElement(new ElementId(item.elementId)) as Autodesk.Revit.DB.View);
                WindowManager.bqo().bqv(preview, null, null);
            }
        }

        public bool SheetMode
        {
            get
            {
                return this.GetViewModel().SheetMode;
            }
            set
            {
                this.GetViewModel().SheetMode = value;
            }
        }

        public ExportViewModel GetViewModel()
        {
            return (ExportViewModel)base.DataContext;
        }

        public void SetViewModel(ExportViewModel dataContext)
        {
            base.DataContext = dataContext;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            Uri resourceLocator = new Uri("/CalbedexAddin2021;component/views/viewselectioncontrol.xaml", UriKind.Relative);
            w.Application.LoadComponent(this, resourceLocator);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
            case 1:
                this.disciplineComboBox = (ComboBox)target;
                this.disciplineComboBox.SelectionChanged += new SelectionChangedEventHandler(this.OnParameterSelectionChanged);
                return;
            case 2:
                this.filterTextBox = (System.Windows.Controls.TextBox)target;
                return;
            case 3:
                this.subDisciplineComboBox = (ComboBox)target;
                this.subDisciplineComboBox.SelectionChanged += new SelectionChangedEventHandler(this.OnParameterSelectionChanged);
                return;
            case 4:
                this.selectAllCheckBox = (CheckBox)target;
                return;
            case 5:
                this.extraCheckBox = (CheckBox)target;
                return;
            case 6:
                this.selectViewsButton = (System.Windows.Controls.Button)target;
                this.selectViewsButton.Click += new RoutedEventHandler(this.OnSelectViewsClick);
                return;
            case 7:
                this.addParameterButton = (System.Windows.Controls.Button)target;
                this.addParameterButton.Click += new RoutedEventHandler(this.OnAddParameterClick);
                return;
            case 8:
                this.viewsDataGrid = (DataGrid)target;
                return;
            case 9:
                ((System.Windows.Controls.ContextMenu)target).Opened += new RoutedEventHandler(this.OnColumnMenuOpened);
                return;
            case 10:
                ((System.Windows.Controls.MenuItem)target).Click += new RoutedEventHandler(this.OnAddParameterClick);
                return;
            case 11:
                ((System.Windows.Controls.MenuItem)target).Click += new RoutedEventHandler(delegate(object a, RoutedEventArgs re)
                {
                    int num = (int)(a as System.Windows.Controls.MenuItem).Tag;
                    if (this.GetViewModel().Extra1Visible && num == 0)
                    {
                        this.GetViewModel().Extra1Visible = false;
                    }
                    else if (this.GetViewModel().Extra2Visible && num == 1)
                    {
                        this.GetViewModel().Extra2Visible = false;
                    }
                });
                return;
            default:
                this.contentLoaded = true;
                return;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IStyleConnector.Connect(int connectionId, object target)
        {
            int num = connectionId;
            if (num != 12)
            {
                if (num != 13)
                {
                    return;
                }
                ((System.Windows.Controls.Button)target).Click += new RoutedEventHandler(this.OnPreviewClick);
            }
            else
            {
                ((CheckBox)target).Click += new RoutedEventHandler(this.OnSelectCheckBoxClick);
            }
        }

        private sealed class SelectionPredicates
        {
            public static readonly ViewSelectionControl.SelectionPredicates instance = new ViewSelectionControl.SelectionPredicates();

            internal bool IsItemSelected(ExportViewModel.ViewItem item)
            {
                return item.IsSelected;
            }

            internal int GetElementId(ExportViewModel.ViewItem item)
            {
                return item.elementId;
            }
        }

        private sealed class ExportRequest
        {
            public byte[] keyBytes;

            internal ExportOptions.ExportItem ToViewRecord(ExportViewModel.ViewItem item)
            {
                ExportOptions.ExportItem record = new ExportOptions.ExportItem();
                record.myk = item.elementId;
                record.myo = item.uniqueId;
                record.myp = RevitViewHelper.hiz(item.uniqueId, this.keyBytes);
                record.myl = null;
                record.mym = item.Action;
                record.myq = item.Name;
                record.myr = item.SheetNumber;
                return record;
            }
        }

        /// <summary>
        /// Wrapper on MVVM for DataGrid
        /// </summary>
        public sealed class ExportViewModel : INotifyPropertyChanged
        {
            private static Dictionary<string, ExportOptions.ExportItem.ExportAction> ExportVerbsByID;

            private static int? lastGeometrySiteId = new int?(-1);

            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

            private EventHandler nextEnabledChanged;

            private bool nextEnabled;

            private ExportOptions options;

            private Dictionary<string, string> existingUploads;

            private NotifyingCollection<ExportViewModel.ViewItem> list;

            private bool hideSheetViews;

            private bool useColors = true;

            private bool sheetMode;

            private bool isRevitFM;

            private int useColorHeight;

            private string disciplineName;

            private string subDisciplineName;

            private int disciplineIndex;

            private int subDisciplineIndex;

            private bool constantDisciplineVisible;

            private string constantDisciplineValue;

            private string message = string.Empty;

            private bool extra1Visible;

            private bool extra2Visible;

            private string extra1Name;

            private string extra2Name;

            private int? lastLoadedSiteId = new int?(-1);

            private List<string> viewParametersRaw;

            private List<string> viewParameters = new List<string>();

            private List<string> viewParametersMain;

            public ExportViewModel()
            {
                ExportViewModel.lastGeometrySiteId = new int?(-1);
                ExportViewModel.ExportVerbsByID = new Dictionary<string, ExportOptions.ExportItem.ExportAction>();
            }

            /// <summary>
            /// Occurs when a property value changes.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            public void AddNextEnabledHandler(EventHandler handler)
            {
                EventHandler eventHandler;
                EventHandler eventHandler2 = this.nextEnabledChanged;
                do
                {
                    eventHandler = eventHandler2;
                    EventHandler value = (EventHandler)Delegate.Combine(eventHandler, handler);
                    eventHandler2 = Interlocked.CompareExchange<EventHandler>(ref this.nextEnabledChanged, value, eventHandler);
                }while (eventHandler2 != eventHandler);
            }

            public void RemoveNextEnabledHandler(EventHandler handler)
            {
                EventHandler eventHandler;
                EventHandler eventHandler2 = this.nextEnabledChanged;
                do
                {
                    eventHandler = eventHandler2;
                    EventHandler value = (EventHandler)Delegate.Remove(eventHandler, handler);
                    eventHandler2 = Interlocked.CompareExchange<EventHandler>(ref this.nextEnabledChanged, value, eventHandler);
                }while (eventHandler2 != eventHandler);
            }

            public bool NextEnabled
            {
                get
                {
                    return this.nextEnabled;
                }
                set
                {
                    if (this.nextEnabled != value)
                    {
                        this.nextEnabled = value;
                        this.RaisePropertyChanged("NextEnabled");
                        this.asyncOperation.Post(delegate(object state)
                        {
                            if (this.nextEnabledChanged != null)
                            {
                                this.nextEnabledChanged(null, null);
                            }
                        }, null);
                    }
                }
            }

            public ExportOptions Options
            {
                get
                {
                    return this.options;
                }
                set
                {
                    this.options = value;
                }
            }

            public Dictionary<string, string> ExistingUploads
            {
                get
                {
                    return this.existingUploads;
                }
                set
                {
                    this.existingUploads = value;
                }
            }

            public NotifyingCollection<ExportViewModel.ViewItem> List
            {
                get
                {
                    return this.list;
                }
                set
                {
                    this.list = value;
                    this.RaisePropertyChanged("List");
                }
            }

            public bool HideSheetViews
            {
                get
                {
                    return this.hideSheetViews;
                }
                set
                {
                    this.hideSheetViews = value;
                    this.RaisePropertyChanged("ListRefresh");
                }
            }

            public bool UseColors
            {
                get
                {
                    return this.useColors;
                }
                set
                {
                    this.useColors = value;
                    this.RaisePropertyChanged("UseColors");
                }
            }

            /// <summary>
            /// sheet export flag
            /// </summary>
            public bool SheetMode
            {
                get
                {
                    return this.sheetMode;
                }
                set
                {
                    this.sheetMode = value;
                    this.RaisePropertyChanged(ResourceText.cxg(-417507325));
                    this.RaisePropertyChanged(ResourceText.cxg(-417507325));
                }
            }

            public bool IsRevitFM
            {
                get
                {
                    return this.isRevitFM;
                }
                set
                {
                    this.isRevitFM = value;
                    this.RaisePropertyChanged("UseColorHeight");
                }
            }

            public int UseColorHeight
            {
                get
                {
                    return this.useColorHeight;
                }
                set
                {
                    this.useColorHeight = value;
                    this.RaisePropertyChanged("UseColorHeight");
                }
            }

            public bool SheetModeOff
            {
                get
                {
                    return false;
                }
            }

            public bool AddColumnEnabled
            {
                get
                {
                    if (!this.Extra1Visible)
                    {
                        return true;
                    }
                    return !this.Extra2Visible;
                }
            }

            public string DisciplineName
            {
                get
                {
                    return this.disciplineName;
                }
                set
                {
                    this.disciplineName = value;
                    this.RaisePropertyChanged("DisciplineName");
                }
            }

            public bool DisciplineVisible
            {
                get
                {
                    return !this.ConstantDisciplineVisible;
                }
            }

            public string SubDisciplineName
            {
                get
                {
                    return this.subDisciplineName;
                }
                set
                {
                    this.subDisciplineName = value;
                    this.RaisePropertyChanged("SubDisciplineName");
                    this.RaisePropertyChanged("DisciplineColumnName");
                    this.RaisePropertyChanged("SubDisciplineColumnName");
                }
            }

            public bool SubDisciplineVisible
            {
                get
                {
                    return this.subDisciplineName != string.Empty && this.subDisciplineName != null;
                }
            }

            public string DisciplineColumnName
            {
                get
                {
                    return ResourceText.cxg(-417508272);
                }
            }

            public string SubDisciplineColumnName
            {
                get
                {
                    return ResourceText.cxg(-417506893);
                }
            }

            public int DisciplineIndex
            {
                get
                {
                    return this.disciplineIndex;
                }
                set
                {
                    this.disciplineIndex = value;
                    this.RaisePropertyChanged(ResourceText.cxg(-417506913));
                }
            }

            public int SubDisciplineIndex
            {
                get
                {
                    return this.subDisciplineIndex;
                }
                set
                {
                    this.subDisciplineIndex = value;
                    this.RaisePropertyChanged(ResourceText.cxg(-417506843));
                }
            }

            public bool ConstantDisciplineVisible
            {
                get
                {
                    return this.constantDisciplineVisible;
                }
                set
                {
                    if (this.constantDisciplineVisible != value)
                    {
                        this.constantDisciplineVisible = value;
                        this.RaisePropertyChanged("ConstantDisciplineVisible");
                        this.RaisePropertyChanged("DisciplineColumnName");
                    }
                }
            }

            public string ConstantDisciplineValue
            {
                get
                {
                    return this.constantDisciplineValue;
                }
                set
                {
                    if (this.constantDisciplineValue != value)
                    {
                        this.constantDisciplineValue = value;
                        this.RaisePropertyChanged("ConstantDisciplineValue");
                    }
                }
            }

            public string Message
            {
                get
                {
                    return this.message;
                }
                set
                {
                    this.message = value;
                    this.RaisePropertyChanged("Message");
                }
            }

            public bool Extra1Visible
            {
                get
                {
                    return this.extra1Visible;
                }
                set
                {
                    if (this.extra1Visible != value)
                    {
                        this.extra1Visible = value;
                        this.RaisePropertyChanged("Extra1Visible");
                        this.RaisePropertyChanged("ExtraColumnCount");
                    }
                }
            }

            public bool Extra2Visible
            {
                get
                {
                    return this.extra2Visible;
                }
                set
                {
                    if (this.extra2Visible != value)
                    {
                        this.extra2Visible = value;
                        this.RaisePropertyChanged("Extra2Visible");
                        this.RaisePropertyChanged("ExtraColumnCount");
                    }
                }
            }

            public string Extra1Name
            {
                get
                {
                    return this.extra1Name;
                }
                set
                {
                    if (this.extra1Name != value)
                    {
                        this.extra1Name = value;
                        this.RaisePropertyChanged("Extra1Name");
                    }
                }
            }

            public string Extra2Name
            {
                get
                {
                    return this.extra2Name;
                }
                set
                {
                    if (this.extra2Name != value)
                    {
                        this.extra2Name = value;
                        this.RaisePropertyChanged("Extra2Name");
                    }
                }
            }

            public List<string> ViewParametersRaw
            {
                get
                {
                    return this.viewParametersRaw;
                }
            }

            public List<string> ViewParameters
            {
                get
                {
                    return this.viewParameters;
                }
                set
                {
                    this.viewParameters = value;
                    this.RaisePropertyChanged("ViewParameters");
                }
            }

            public List<string> ViewParametersMain
            {
                get
                {
                    return this.viewParametersMain;
                }
                set
                {
                    this.viewParametersMain = value;
                    this.RaisePropertyChanged("ViewParametersMain");
                }
            }

            private void RaisePropertyChanged(string propertyName)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            public void LoadViews(object dispatcher)
            {
                ExportViewModel.LoadState state = new ExportViewModel.LoadState();
                state.owner = this;
                state.dispatcher = dispatcher;
                this.NextEnabled = false;
                this.IsRevitFM = this.Options.mwr;
                this.UseColorHeight = this.Options.mwr ? 30 : 0;
                state.keyBytes = Text.Encoding.UTF8.GetBytes(this.Options.mwd);
                state.existingUploadNames = new Dictionary<string, string>();
                state.sheetFragments = new Dictionary<string, ViewFragment>();
                state.viewFragments = new Dictionary<string, ViewFragment>();
                string parameter = string.Empty;
                DrawingExportSettings drawingExportSettings = this.Options.mxw().lii(this.Options.mvv, new int?(this.Options.mvx));
                foreach (ViewFragment viewFragment in this.SheetMode ? drawingExportSettings.Sheets : drawingExportSettings.Views)
                {
                    state.existingUploadNames.Add(viewFragment.ExternalID, viewFragment.SheetName);
                }
                foreach (ViewFragment viewFragment2 in drawingExportSettings.Sheets)
                {
                    state.sheetFragments[viewFragment2.ExternalID] = viewFragment2;
                }
                foreach (ViewFragment viewFragment3 in drawingExportSettings.Views)
                {
                    state.viewFragments[viewFragment3.ExternalID] = viewFragment3;
                }
                ViewFragment viewFragment4 = (drawingExportSettings.BuildingModel == null) ? null : drawingExportSettings.BuildingModel.MainUpload;
                if (drawingExportSettings.Sheets.Count > 0)
                {
                    ViewFragment viewFragment5 = (from x in drawingExportSettings.Sheets
                    orderby x.UploadedDate
                    select x).Last<ViewFragment>();
                    if (viewFragment4 != null && viewFragment5.UploadedDate > viewFragment4.UploadedDate)
                    {
                        viewFragment4 = viewFragment5;
                    }
                }
                if (drawingExportSettings.Views.Count > 0)
                {
                    ViewFragment viewFragment6 = drawingExportSettings.Views.OrderBy((ViewFragment let) => let.UploadedDate).Last<ViewFragment>();
                    if (viewFragment4 != null && viewFragment6.UploadedDate > viewFragment4.UploadedDate)
                    {
                        viewFragment4 = viewFragment6;
                    }
                }
                if (viewFragment4 != null)
                {
                    parameter = viewFragment4.GeometrySelection;
                }
                if (ExportViewModel.lastGeometrySiteId != this.Options.mvx)
                {
                    ExportViewModel.lastGeometrySiteId = new int?(this.Options.mvx);
                    this.Options.mya(parameter);
                }
                if (this.lastLoadedSiteId != this.Options.mvx)
                {
                    this.List = null;
                    List<string> extras = this.SheetMode ? this.Options.mxh : this.Options.mxg;
                    this.Extra1Visible = (extras.Count > 0);
                    this.Extra2Visible = (extras.Count > 1);
                    if (this.Extra1Visible)
                    {
                        this.Extra1Name = extras[0];
                    }
                    if (this.Extra2Visible)
                    {
                        this.Extra2Name = extras[1];
                    }
                }
                this.lastLoadedSiteId = new int?(this.Options.mvx);
                state.settings = this.SheetMode ? this.Options.mwp : this.Options.mwo;
                state.selectedIds = new HashSet<string>();
                state.items = new List<ExportViewModel.ViewItem>();
                ((Dispatcher)state.dispatcher).Invoke(new System.Windows.Forms.MethodInvoker(state.LoadItems), new object[0]);
                foreach (ViewFragment viewFragment7 in (this.SheetMode ? state.sheetFragments : state.viewFragments).Values)
                {
                    ExportViewModel.ViewItem item = new ExportViewModel.ViewItem
                    {
                        elementId = 0,
                        Name = viewFragment7.SheetName,
                        IsSelected = true,
                        Discipline = null,
                        uniqueId = viewFragment7.ExternalID
                    };
                    item.LastUpload = viewFragment7.UploadedDate.ToLocalTime().ToString("M/d/yyyy h:mm tt");
                    item.ActionList = new List<ExportOptions.ExportItem.ExportAction>
                    {
                        ExportOptions.ExportItem.ExportAction.Delete
                    };
                    item.Action = item.ActionList[0];
                    state.items.Add(item);
                }
                state.items.Sort(delegate(ExportViewModel.ViewItem a, ExportViewModel.ViewItem b)
                {
                    return b.IsSelected.CompareTo(a.IsSelected);
                });
                this.List = new NotifyingCollection<ExportViewModel.ViewItem>(state.items);
                if (state.selectedIds.Count != 0)
                {
                    this.SetNextEnabled(true);
                }
                this.ExistingUploads = state.existingUploadNames;
            }

            internal void SetNextEnabled(object hasRows)
            {
                this.NextEnabled = (bool)hasRows;
            }

            public sealed class ViewItem : INotifyPropertyChanged
            {
                private bool isSelected;

                private string discipline;

                private string subDiscipline;

                private string name;

                private string viewType;

                private string levelName;

                private string sheetNumber;

                private List<ExportOptions.ExportItem.ExportAction> actionList;

                private ExportOptions.ExportItem.ExportAction action;

                private string lastUpload;

                private string extra1;

                private string extra2;

                public string uniqueId;

                public int elementId;

                private ImageSource previewIcon = EmbeddedResourceLoader.LoadEmbeddedImage(Assembly.GetExecutingAssembly(), "CalbedexAddin2021.Resources.preview.png");

                public ViewItem()
                {
                }

                public void RaisePropertyChanged(string propertyName)
                {
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    }
                }

                /// <summary>
                /// Occurs when a property value changes.
                /// </summary>
                public event PropertyChangedEventHandler PropertyChanged;

                public bool IsSelected
                {
                    get
                    {
                        return this.isSelected;
                    }
                    set
                    {
                        if (this.isSelected != value)
                        {
                            this.isSelected = value;
                            if (this.ActionList == null && this.elementId == 0)
                            {
                                this.isSelected = false;
                            }
                            this.RaisePropertyChanged("IsSelected");
                            this.RaisePropertyChanged("ExportButtonEnabled");
                        }
                    }
                }

                public string Discipline
                {
                    get
                    {
                        return this.discipline;
                    }
                    set
                    {
                        this.discipline = value;
                    }
                }

                public string SubDiscipline
                {
                    get
                    {
                        return this.subDiscipline;
                    }
                    set
                    {
                        this.subDiscipline = value;
                    }
                }

                public string Name
                {
                    get
                    {
                        return this.name;
                    }
                    set
                    {
                        this.name = value;
                    }
                }

                public string ViewType
                {
                    get
                    {
                        return this.viewType;
                    }
                    set
                    {
                        this.viewType = value;
                    }
                }

                public string SheetNumber
                {
                    get
                    {
                        return this.sheetNumber;
                    }
                    set
                    {
                        this.sheetNumber = value;
                    }
                }

                public string LevelName
                {
                    get
                    {
                        return this.levelName;
                    }
                    set
                    {
                        if (this.levelName != value)
                        {
                            this.levelName = value;
                            this.RaisePropertyChanged("LevelName");
                        }
                    }
                }

                public List<ExportOptions.ExportItem.ExportAction> ActionList
                {
                    get
                    {
                        return this.actionList;
                    }
                    set
                    {
                        this.actionList = value;
                    }
                }

                public ExportOptions.ExportItem.ExportAction Action
                {
                    get
                    {
                        return this.action;
                    }
                    set
                    {
                        this.action = value;
                        if (this.uniqueId != null)
                        {
                            ExportViewModel.ExportVerbsByID[this.uniqueId] = value;
                        }
                    }
                }

                public string LastUpload
                {
                    get
                    {
                        return this.lastUpload;
                    }
                    set
                    {
                        this.lastUpload = value;
                    }
                }

                public string Extra1
                {
                    get
                    {
                        return this.extra1;
                    }
                    set
                    {
                        this.extra1 = value;
                    }
                }

                public string Extra2
                {
                    get
                    {
                        return this.extra2;
                    }
                    set
                    {
                        this.extra2 = value;
                    }
                }

                public bool CanPreview
                {
                    get
                    {
                        return this.elementId > 0;
                    }
                }

                public ImageSource PreviewIcon
                {
                    get
                    {
                        return this.previewIcon;
                    }
                    set
                    {
                        this.previewIcon = value;
                    }
                }
            }

            internal sealed class ItemFilterCache
            {
                public static readonly ExportViewModel.ItemFilterCache instance = new ExportViewModel.ItemFilterCache();

                internal bool HasNoGenLevel(ViewInfoSource.ViewInfo info)
                {
                    return info.bne.GenLevel == null;
                }
            }

            internal sealed class SheetSetFilter
            {
                public string sheetSetName;

                internal bool MatchesSheetSetName(ViewSheetSet viewSheetSet)
                {
                    return viewSheetSet.Name == this.sheetSetName;
                }
            }

            internal sealed class LoadState
            {
                public ExportViewModel owner;

                public ExportOptions.FormatSettings settings;

                public object dispatcher;

                public HashSet<string> selectedIds;

                public byte[] keyBytes;

                public Dictionary<string, ViewFragment> sheetFragments;

                public Dictionary<string, ViewFragment> viewFragments;

                public Dictionary<string, string> existingUploadNames;

                public List<ExportViewModel.ViewItem> items;

                internal void LoadItems()
                {
                    IEnumerable<Autodesk.Revit.DB.View> views = RevitViewHelper.hhx(this.owner.Options.mxv(), this.owner.SheetMode, !this.owner.SheetMode);
                    this.owner.viewParametersRaw = RevitViewHelper.hid(views, false, true, true);
                    List<string> parameters = new List<string>
                    {
                        "None (Use single Model)"
                    };
                    parameters.AddRange(this.owner.viewParametersRaw);
                    this.owner.ViewParameters = parameters;
                    List<string> mainParameters = new List<string>
                    {
                        "<<Constant String Value>"
                    };
                    mainParameters.AddRange(this.owner.viewParametersRaw);
                    this.owner.ViewParametersMain = mainParameters;
                    this.owner.ConstantDisciplineValue = this.settings.myc;
                    this.owner.DisciplineName = this.settings.myb;
                    this.owner.SubDisciplineName = this.settings.myd;
                    if (this.owner.SheetMode)
                    {
                        this.owner.UseColors = this.owner.Options.mwt;
                    }
                    else
                    {
                        this.owner.UseColors = this.owner.Options.mwu;
                    }
                    this.owner.DisciplineIndex = Math.Max(0, this.owner.ViewParametersMain.IndexOf(this.owner.DisciplineName));
                    this.owner.SubDisciplineIndex = Math.Max(0, this.owner.ViewParameters.IndexOf(this.owner.SubDisciplineName));
                    this.owner.ConstantDisciplineVisible = (this.owner.DisciplineIndex == 0);
                    if (this.owner.List == null || this.owner.List.Count == 0)
                    {
                        if (this.owner.SheetMode && this.owner.Options.mwk != null)
                        {
                            ((Dispatcher)this.dispatcher).Invoke(new System.Windows.Forms.MethodInvoker(this.LoadSheetSets), new object[0]);
                        }
                    }
                    else
                    {
                        foreach (ExportViewModel.ViewItem existing in this.owner.List)
                        {
                            if (existing.IsSelected)
                            {
                                this.selectedIds.Add(existing.uniqueId);
                            }
                        }
                    }
                    foreach (Autodesk.Revit.DB.View view in views)
                    {
                        ExportViewModel.ViewItem item = new ExportViewModel.ViewItem
                        {
                            elementId = view.Id.IntegerValue,
                            Name = view.Name,
                            IsSelected = false
                        };
                        item.Discipline = null;
                        item.uniqueId = view.UniqueId;
                        if (this.selectedIds.Contains(item.uniqueId))
                        {
                            item.IsSelected = true;
                        }
                        Autodesk.Revit.DB.View levelView = view;
                        item.LastUpload = string.Empty;
                        string text = RevitViewHelper.hix(item.uniqueId, this.keyBytes);
                        ViewFragment viewFragment;
                        if (this.sheetFragments.TryGetValue(item.uniqueId, out viewFragment) || this.viewFragments.TryGetValue(item.uniqueId, out viewFragment) || this.sheetFragments.TryGetValue(text, out viewFragment) || this.viewFragments.TryGetValue(text, out viewFragment))
                        {
                            item.LastUpload = viewFragment.UploadedDate.ToLocalTime().ToString("M/d/yyyy h:mm tt");
                        }
                        item.ActionList = new List<ExportOptions.ExportItem.ExportAction>();
                        if (this.existingUploadNames.ContainsKey(item.uniqueId) || this.existingUploadNames.ContainsKey(text))
                        {
                            item.ActionList.Add(ExportOptions.ExportItem.ExportAction.Update);
                            item.ActionList.Add(ExportOptions.ExportItem.ExportAction.Delete);
                        }
                        else
                        {
                            item.ActionList.Add(ExportOptions.ExportItem.ExportAction.New);
                        }
                        if (!ExportViewModel.ExportVerbsByID.ContainsKey(item.uniqueId))
                        {
                            ExportViewModel.ExportVerbsByID[item.uniqueId] = item.ActionList[0];
                        }
                        item.Action = ExportViewModel.ExportVerbsByID[item.uniqueId];
                        if (view is ViewSheet)
                        {
                            ViewSheet viewSheet = view as ViewSheet;
                            levelView = null;
                            item.SheetNumber = viewSheet.SheetNumber;
                            this.sheetFragments.Remove(item.uniqueId);
                            this.sheetFragments.Remove(text);
                        }
                        else
                        {
                            item.ViewType = view.ViewType.ToString();
                            if (levelView != null && levelView.GenLevel != null)
                            {
                                item.LevelName = levelView.GenLevel.Name;
                            }
                            this.viewFragments.Remove(item.uniqueId);
                            this.viewFragments.Remove(text);
                            if (this.owner.HideSheetViews && view.ParametersMap.Contains("Sheet Number"))
                            {
                                continue;
                            }
                        }
                        if (this.owner.Options.mwr)
                        {
                            if (view is ViewSheet)
                            {
                                if (Enumerable.All<ViewInfoSource.ViewInfo>(ViewInfoSource.bmn((ViewSheet)view, false), new Func<ViewInfoSource.ViewInfo, bool>(ExportViewModel.ItemFilterCache.instance.HasNoGenLevel)))
                                {
                                    continue;
                                }
                            }
                            else if (view.GenLevel == null)
                            {
                                continue;
                            }
                        }
                        this.items.Add(item);
                        if (view.ParametersMap.Contains(this.owner.DisciplineName))
                        {
                            item.Discipline = RevitViewHelper.hio(view.ParametersMap[this.owner.DisciplineName], this.owner.Options.mxv());
                        }
                        if (view.ParametersMap.Contains(this.owner.SubDisciplineName))
                        {
                            item.SubDiscipline = RevitViewHelper.hio(view.ParametersMap[this.owner.SubDisciplineName], this.owner.Options.mxv());
                        }
                        if (this.owner.Extra1Visible && view.ParametersMap.Contains(this.owner.Extra1Name))
                        {
                            item.Extra1 = RevitViewHelper.hio(view.ParametersMap[this.owner.Extra1Name], this.owner.Options.mxv());
                        }
                        if (this.owner.Extra2Visible && view.ParametersMap.Contains(this.owner.Extra2Name))
                        {
                            item.Extra2 = RevitViewHelper.hio(view.ParametersMap[this.owner.Extra2Name], this.owner.Options.mxv());
                        }
                    }
                }

                internal void LoadSheetSets()
                {
                    List<ViewSheetSet> sheetSets = RevitViewHelper.hig(this.owner.Options.mxv());
                    using (List<string>.Enumerator enumerator = this.owner.Options.mwk.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            ExportViewModel.SheetSetFilter filter = new ExportViewModel.SheetSetFilter();
                            filter.sheetSetName = enumerator.Current;
                            ViewSheetSet viewSheetSet = sheetSets.Where(new Func<ViewSheetSet, bool>(filter.MatchesSheetSetName)).FirstOrDefault<ViewSheetSet>();
                            if (viewSheetSet != null)
                            {
                                foreach (Autodesk.Revit.DB.View view in viewSheetSet.Views)
                                {
                                    if (view is ViewSheet || view.ViewType == Autodesk.Revit.DB.ViewType.DrawingSheet)
                                    {
                                        this.selectedIds.Add(view.UniqueId);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
