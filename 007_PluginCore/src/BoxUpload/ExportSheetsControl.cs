/*
 * Shows a wizard page that lists Revit views or sheets for upload. The user ticks rows, picks an
 * action per row and maps the discipline, sub-discipline and up to two extra parameter columns;
 * the choices are then written into the shared UploadSession. The control keeps an ExportModel as
 * its DataContext. RequestRefresh queues ExportModel.LoadData on the thread pool with the
 * control's Dispatcher, and LoadData fetches server export settings, runs Revit document reads
 * back on the UI thread and rebuilds the row list. NextEnabled changes are posted through the
 * model's AsyncOperation to refreshed handlers, which the control re-raises as StateChanged.
 * Options must be assigned before any refresh or export, because both read it directly.
 */
namespace BoxUpload {
    public sealed partial class GeometryHelper : System.Windows.Controls.UserControl, IWizardPage {

        /// <summary>
        /// Creates the model and then wires two links: refreshed callbacks are re-raised as
        /// StateChanged, and a NotDrawings property change on the model triggers a reload of the
        /// rows.
        /// </summary>
        public GeometryHelper() {
            InitializeComponent();
            SetModel(new GeometryHelper.ExportModel());
            // RaiseRefreshed calls its handlers with a null sender and null args, so StateChanged
            // listeners receive nulls.
            GetModel().AddRefreshed(new System.EventHandler((object sender, System.EventArgs args) => {
                if (StateChanged != null) {
                    StateChanged.Invoke(sender, args);
                }
            }));
            GetModel().PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnModelPropertyChanged);
        }

        /// <summary>
        /// Write-only. The page keeps no copy, so every later read goes through the model's
        /// Options.
        /// </summary>
        public UploadSession Options {
            set {
                GetModel().Options = value;
            }
        }

        /// <summary>
        /// The wizard caption, chosen only by SheetMode.
        /// </summary>
        public string Title {
            get {
                if (GetModel().SheetMode) {
                    return "CADTracker Upload Sheets";
                }
                return "CADTracker Upload Drawings";
            }
        }

        public bool NextEnabled {
            get {
                return GetModel().NextEnabled;
            }
        }

        /// <summary>
        /// True tells the wizard to skip this page. Trace: when Options.IsEnabled is false and
        /// SheetMode is true, the page shows only if ShouldValidate and IncludesWorksets are both
        /// true. When SheetMode is false, it shows only if ShouldSync and IncludesLinks are both
        /// true.
        /// </summary>
        public bool SkipPage {
            get {
                if (GetModel().Options.IsEnabled) {
                    return true;
                }
                if (GetModel().SheetMode) {
                    if (!GetModel().Options.ShouldValidate) {
                        return true;
                    }
                    if (!GetModel().Options.IncludesWorksets) {
                        return true;
                    }
                }
                if (!GetModel().SheetMode) {
                    return !GetModel().Options.ShouldSync || !GetModel().Options.IncludesLinks;
                }
                return false;
            }
        }

        public event CompletionHandler ExportRequested;

        public event System.EventHandler StateChanged;

        /// <summary>
        /// Does nothing unless ExportRequested has a subscriber. Otherwise it turns ticked rows
        /// into change records and stores them in the sheet or drawing slots of the session,
        /// optionally checks site restrictions, writes the discipline and extra-column choices, and
        /// finally raises ExportRequested. A failed check returns early without raising the event,
        /// but the records and colour flag are already written to the session by then.
        /// </summary>
        public void RunExport() {
            if (ExportRequested != null) {
                // The key bytes are the UTF-8 encoding of the session's DisplayName, the same
                // derivation LoadData uses.
                byte[] hashKey = System.Text.Encoding.UTF8.GetBytes(GetModel().Options.DisplayName);
                // Only rows with IsSelected true become records, in list order, which LoadData
                // sorts ticked-first.
                System.Collections.Generic.List<UploadSession.ChangeRecord> items = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(GetModel().List, (ExportModel.ExportItem item) => item.IsSelected), (ExportModel.ExportItem item) => MapRow(item, hashKey)));
                // Sheet mode and drawing mode write to separate session members, so each mode
                // keeps its own record list and colour flag.
                if (SheetMode) {
                    GetModel().Options.PendingChanges = items;
                    GetModel().Options.ShouldCompress = GetModel().UseColors;
                } else {
                    GetModel().Options.Changes = items;
                    GetModel().Options.ShouldOverwrite = GetModel().UseColors;
                }
                // Metadata is replaced only by a non-empty map. A null or empty ExistingUploads
                // leaves any earlier Metadata as it was.
                if (GetModel().ExistingUploads != null && GetModel().ExistingUploads.Count > 0) {
                    GetModel().Options.Metadata = GetModel().ExistingUploads;
                }
                // The restriction check always runs in sheet mode, and runs in drawing mode only
                // when ShouldValidate is false.
                if (!GetModel().Options.ShouldValidate || SheetMode) {
                    PluginCore.RPC.SiteRestrictions restrictions = GetModel().Options.BuildContext().GetSiteRestrictions(GetModel().Options.ElementTotal, new System.Nullable<int>(GetModel().Options.FamilyCount));
                    // A null result means no usable project. Export stops after a WPF message box.
                    if (restrictions == null) {
                        System.Windows.MessageBox.Show("No available projects were found, please visit Upload Settings to ensure that you have selected a valid project");
                        return;
                    }
                    string message;
                    // A true return means the check produced a message to show. The message is
                    // displayed through WinForms and the export is abandoned.
                    if (ModelExporter.verifyRegularExportVersion(GetModel().Options, restrictions, out message)) {
                        System.Windows.Forms.MessageBox.Show(message);
                        return;
                    }
                }
                // Title receives the constant discipline text, Id the discipline parameter name
                // and Location the sub-discipline parameter name. LoadData reads these same three
                // fields back.
                UploadSession.FileReference discipline = SheetMode ? GetModel().Options.SecondReference : GetModel().Options.FirstReference;
                discipline.Title = GetModel().ConstantDisciplineValue;
                discipline.Id = GetModel().DisciplineName;
                discipline.Location = GetModel().SubDisciplineName;
                // Cleared and refilled in column order, so the list holds at most two names. If
                // only the second column is visible, its name lands at index 0, and LoadData later
                // restores it as the first column.
                System.Collections.Generic.List<string> extraParameters = SheetMode ? GetModel().Options.AddedIds : GetModel().Options.DeletedIds;
                extraParameters.Clear();
                if (GetModel().Extra1Visible) {
                    extraParameters.Add(GetModel().Extra1Name);
                }
                if (GetModel().Extra2Visible) {
                    extraParameters.Add(GetModel().Extra2Name);
                }
                ExportRequested.Invoke();
            }
        }

        /// <summary>
        /// Builds one ChangeRecord from a row. ElementId is 0 for server-only rows, Path keeps the
        /// raw unique id, and ExternalId is derived from that id with the key. ParentId is left
        /// null, and Source carries the sheet number, which stays null for rows that are not
        /// sheets.
        /// </summary>
        private static UploadSession.ChangeRecord MapRow(ExportModel.ExportItem item, byte[] hashKey) {
            UploadSession.ChangeRecord mapped = new UploadSession.ChangeRecord();
            mapped.ElementId = item.elementId;
            mapped.Path = item.uniqueId;
            mapped.ExternalId = RevitDocumentHelpers.HashConditionally(item.uniqueId, hashKey);
            mapped.ParentId = default(System.Nullable<int>);
            mapped.Kind = item.Action;
            mapped.Description = item.Name;
            mapped.Source = item.SheetNumber;
            return mapped;
        }

        /// <summary>
        /// Activating the page runs the export path directly.
        /// </summary>
        void IWizardPage.Activate() {
            RunExport();
        }

        /// <summary>
        /// Leaving the page queues a rebuild of the row list.
        /// </summary>
        void IWizardPage.Deactivate() {
            RequestRefresh();
        }

        public void RefreshView() {
            RequestRefresh();
        }

        /// <summary>
        /// Runs LoadData on a pool thread and passes this control's Dispatcher, so the model can do
        /// its Revit and binding work back on the UI thread. Each run rebuilds List from scratch.
        /// </summary>
        public void RequestRefresh() {
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(GetModel().LoadData), this.Dispatcher);
        }

        /// <summary>
        /// Returns the text before the first newline, or the input unchanged when it is null or
        /// contains no newline. A value that starts with a newline yields an empty string.
        /// </summary>
        public static string TrimAtDelimiter(string a) {
            if (a != null && a.Contains("\n")) {
                a = a.Substring(0, a.IndexOf("\n"));
            }
            return a;
        }

        /// <summary>
        /// HideSheetViews raises the name NotDrawings, so toggling it reloads the rows.
        /// </summary>
        private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == "NotDrawings") {
                RequestRefresh();
            }
        }

        /// <summary>
        /// The menu item's Tag must be a boxed int, as ColumnMenu_Opened sets it: 0 hides the first
        /// extra column and 1 the second. Hiding keeps the stored name, and RunExport skips hidden
        /// columns.
        /// </summary>
        private void RemoveColumn_Click(object sender, System.Windows.RoutedEventArgs e) {
            int column = (int)(sender as System.Windows.Controls.MenuItem).Tag;
            if (GetModel().Extra1Visible) {
                if (column == 0) {
                    GetModel().Extra1Visible = false;
                    return;
                }
            }
            if (GetModel().Extra2Visible && column == 1) {
                GetModel().Extra2Visible = false;
            }
        }

        /// <summary>
        /// Opens a picker over the raw view parameter names, positioned at the screen point that
        /// corresponds to (100, 50) inside this control. A negative result means nothing was
        /// chosen. The chosen name fills the first free extra column. If both columns are already
        /// visible, nothing is assigned, but the reload still runs.
        /// </summary>
        private void AddColumn_Click(object sender, System.Windows.RoutedEventArgs e) {
            SelectionDialog picker = new SelectionDialog(GetModel().ViewParametersRaw);
            System.Windows.Point position = this.PointToScreen(new System.Windows.Point(100d, 50d));
            picker.Left = position.X;
            picker.Top = position.Y;
            DialogService.GetInstance().ShowDialog(picker, default(System.Nullable<int>), default(System.Nullable<int>));
            if (picker.GetResult() < 0) {
                return;
            }
            if (!GetModel().Extra1Visible) {
                GetModel().Extra1Visible = true;
                // The picker index refers to ViewParametersRaw directly, without the leading entry
                // that ViewParameters and ViewParametersMain add.
                GetModel().Extra1Name = GetModel().ViewParametersRaw[picker.GetResult()];
            } else if (!GetModel().Extra2Visible) {
                GetModel().Extra2Visible = true;
                GetModel().Extra2Name = GetModel().ViewParametersRaw[picker.GetResult()];
            }
            RequestRefresh();
        }

        /// <summary>
        /// Items[0] is the add entry and Items[1] the remove entry. Remove applies only to headers
        /// at display index 9 or 10, which map to Tag 0 or 1 by subtracting 9. For example, opening
        /// the menu on index 10 sets Tag 1, and the remove entry then hides the second extra
        /// column. When neither entry applies, the whole menu collapses.
        /// </summary>
        private void ColumnMenu_Opened(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Controls.ContextMenu menu = sender as System.Windows.Controls.ContextMenu;
            System.Windows.Controls.Primitives.DataGridColumnHeader header = menu.PlacementTarget as System.Windows.Controls.Primitives.DataGridColumnHeader;
            // Display indexes 9 and 10 are the two extra parameter columns, as long as the columns
            // keep their declared order.
            bool canRemove = header != null && header.DisplayIndex >= 9 && header.DisplayIndex <= 10;
            bool canAdd = !GetModel().Extra1Visible || !GetModel().Extra2Visible;
            (menu.Items[0] as System.Windows.Controls.MenuItem).Visibility = canAdd ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            (menu.Items[1] as System.Windows.Controls.MenuItem).Visibility = canRemove ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // The Tag is written for any header, even one outside 9 to 10, but in that case the
            // remove entry is hidden and the value goes unused.
            if (header != null) {
                (menu.Items[1] as System.Windows.Controls.MenuItem).Tag = header.DisplayIndex - 9;
            }
            menu.Visibility = canAdd | canRemove ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// One handler serves both the discipline and sub-discipline combo boxes; comparing the
        /// sender with disciplineComboBox decides which is being handled. It does nothing until
        /// rows exist or when the event added no item.
        /// </summary>
        private void DisciplineComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            System.Windows.Controls.ComboBox comboBox = (System.Windows.Controls.ComboBox)sender;
            bool anySelected = false;
            if (sheetGrid.ItemsSource == null || e.AddedItems.Count < 1) {
                return;
            }
            bool changed = false;
            string parameterName = comboBox.SelectedIndex == 0 ? null : e.AddedItems[0].ToString();
            UploadSession.FileReference discipline = SheetMode ? GetModel().Options.SecondReference : GetModel().Options.FirstReference;
            if (comboBox == disciplineComboBox) {
                // Choosing the first discipline entry switches to a typed constant value. Any
                // other entry clears the constant and uses the chosen parameter instead.
                GetModel().ConstantDisciplineVisible = comboBox.SelectedIndex == 0;
                if (!GetModel().ConstantDisciplineVisible) {
                    GetModel().ConstantDisciplineValue = null;
                }
                if (discipline.Id != parameterName) {
                    changed = true;
                }
                discipline.Id = parameterName;
            } else {
                if (discipline.Location != parameterName) {
                    changed = true;
                }
                discipline.Location = parameterName;
                // A sub-discipline change also copies the current constant discipline text into
                // Title.
                discipline.Title = GetModel().ConstantDisciplineValue;
            }
            // A reload happens only when the stored parameter name actually changed, not on every
            // selection event.
            if (changed) {
                RequestRefresh();
            }
            // Next is enabled when any row is ticked. The result goes through SetNextEnabled on a
            // pool thread, and NextEnabled then posts its refresh through the model's
            // AsyncOperation.
            foreach (object row in sheetGrid.ItemsSource) {
                if ((row as ExportModel.ExportItem).IsSelected) {
                    anySelected = true;
                }
            }
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(GetModel().SetNextEnabled), anySelected);
        }

        /// <summary>
        /// Opens the sheet set dialog for the element ids of ticked rows. Ticked server-only rows
        /// contribute id 0. With no ticked rows the sets are still loaded, but the dialog is not
        /// shown.
        /// </summary>
        private void ChooseParameters_Click(object sender, System.Windows.RoutedEventArgs e) {
            SheetSetDialog window = new SheetSetDialog();
            window.viewIds = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(GetModel().List, (ExportModel.ExportItem item) => item.IsSelected), (ExportModel.ExportItem item) => item.elementId));
            window.LoadSheetSets(GetModel().Options.GetDocument());
            if (window.viewIds.Length != 0) {
                DialogService.GetInstance().ShowDialog(window, default(System.Nullable<int>), default(System.Nullable<int>));
            }
        }

        /// <summary>
        /// Applies the clicked checkbox state to every highlighted grid row, so one click ticks or
        /// unticks a multi-row selection; an indeterminate checkbox changes nothing. Next-enabled
        /// is then recomputed over all rows.
        /// </summary>
        private void SelectCheckBox_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Controls.CheckBox checkBox = sender as System.Windows.Controls.CheckBox;
            bool anySelected = false;
            if (checkBox != null && checkBox.IsChecked.HasValue) {
                foreach (object selected in sheetGrid.SelectedItems) {
                    ExportModel.ExportItem item = selected as ExportModel.ExportItem;
                    item.IsSelected = checkBox.IsChecked.Value;
                }
            }
            foreach (object row in sheetGrid.ItemsSource) {
                if ((row as ExportModel.ExportItem).IsSelected) {
                    anySelected = true;
                }
            }
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(GetModel().SetNextEnabled), anySelected);
        }

        /// <summary>
        /// Only rows backed by a Revit element (positive id) get a preview; server-only rows have
        /// id 0. The element is cast with as, so an element that is not a View is passed as null.
        /// </summary>
        private void PreviewButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            ExportModel.ExportItem item = (sender as System.Windows.Controls.Button).DataContext as ExportModel.ExportItem;
            if (item == null || item.elementId <= 0) {
                return;
            }
            App.Revit.Ui.ViewPreviewWindow preview = new App.Revit.Ui.ViewPreviewWindow(GetModel().Options.GetDocument(), GetModel().Options.GetDocument().GetElement(new Autodesk.Revit.DB.ElementId(item.elementId)) as Autodesk.Revit.DB.View);
            DialogService.GetInstance().ShowDialog(preview, default(System.Nullable<int>), default(System.Nullable<int>));
        }

        /// <summary>
        /// Passes through to the model. LoadData reads it to choose between sheets and views and to
        /// pick which session members to fill.
        /// </summary>
        public bool SheetMode {
            get {
                return GetModel().SheetMode;
            }
            set {
                GetModel().SheetMode = value;
            }
        }

        /// <summary>
        /// The model lives in DataContext, so binding DataContext to anything else makes this cast
        /// throw in every member that uses the model.
        /// </summary>
        public GeometryHelper.ExportModel GetModel() {
            return (GeometryHelper.ExportModel)this.DataContext;
        }

        public void SetModel(GeometryHelper.ExportModel a) {
            this.DataContext = a;
        }

        /// <summary>
        /// View model for the page. It holds the bound state for the grid, the discipline combos
        /// and the extra columns, and its LoadData method builds the rows.
        /// </summary>
        public sealed class ExportModel : System.ComponentModel.INotifyPropertyChanged {
            /// <summary>
            /// Static, so the chosen action per unique id is shared across instances. Each new
            /// ExportModel replaces the map with an empty one, which drops earlier choices.
            /// </summary>
            private static System.Collections.Generic.Dictionary<string, UploadSession.ChangeRecord.ChangeKind> actionsByUniqueId;

            /// <summary>
            /// Static marker of the FamilyCount for which session settings were last loaded from
            /// XML. Every constructor resets it to -1, so a new page loads them again.
            /// </summary>
            private static System.Nullable<int> lastGeometryModelId = new System.Nullable<int>(-1);

            /// <summary>
            /// Created while the model is constructed, which the page does on its UI thread, so
            /// posted callbacks run in that thread's synchronization context.
            /// </summary>
            private System.ComponentModel.AsyncOperation asyncOperation = System.ComponentModel.AsyncOperationManager.CreateOperation(null);

            /// <summary>
            /// Handlers added through AddRefreshed. RaiseRefreshed calls them after NextEnabled
            /// changes.
            /// </summary>
            private System.EventHandler refreshed;

            private bool nextEnabled;

            /// <summary>
            /// Starts true, then LoadData overwrites it from ShouldCompress or ShouldOverwrite
            /// depending on the mode.
            /// </summary>
            private bool useColors = true;

            private UploadSession options;

            private System.Collections.Generic.Dictionary<string, string> existingUploads;

            private NotifyingCollection<GeometryHelper.ExportModel.ExportItem> list;

            private bool hideSheetViews;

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

            private System.Collections.Generic.List<string> viewParametersRaw;

            /// <summary>
            /// FamilyCount that the current List and extra columns were built for. The starting -1
            /// makes the first load reset them.
            /// </summary>
            private System.Nullable<int> loadedModelId = new System.Nullable<int>(-1);

            private System.Collections.Generic.List<string> viewParameters = new System.Collections.Generic.List<string>();

            private System.Collections.Generic.List<string> viewParametersMain;

            public ExportModel() {
                lastGeometryModelId = new System.Nullable<int>(-1);
                actionsByUniqueId = new System.Collections.Generic.Dictionary<string, UploadSession.ChangeRecord.ChangeKind>();
            }

            private void OnPropertyChanged(string propertyName) {
                if (PropertyChanged != null) {
                    PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            public void AddRefreshed(System.EventHandler a) {
                refreshed = (System.EventHandler)System.Delegate.Combine(refreshed, a);
            }

            public void RemoveRefreshed(System.EventHandler a) {
                refreshed = (System.EventHandler)System.Delegate.Remove(refreshed, a);
            }

            /// <summary>
            /// Setting the same value does nothing. A change raises PropertyChanged on the calling
            /// thread, which can be a pool thread, and then posts RaiseRefreshed through the
            /// AsyncOperation.
            /// </summary>
            public bool NextEnabled {
                get {
                    return nextEnabled;
                }
                set {
                    if (nextEnabled == value) {
                        return;
                    }
                    nextEnabled = value;
                    OnPropertyChanged("NextEnabled");
                    asyncOperation.Post(new System.Threading.SendOrPostCallback(RaiseRefreshed), null);
                }
            }

            public UploadSession Options {
                get {
                    return options;
                }
                set {
                    options = value;
                }
            }

            public System.Collections.Generic.Dictionary<string, string> ExistingUploads {
                get {
                    return existingUploads;
                }
                set {
                    existingUploads = value;
                }
            }

            public NotifyingCollection<GeometryHelper.ExportModel.ExportItem> List {
                get {
                    return list;
                }
                set {
                    list = value;
                    OnPropertyChanged("List");
                }
            }

            /// <summary>
            /// Raises the name NotDrawings, which is the name the page listens for to reload.
            /// </summary>
            public bool HideSheetViews {
                get {
                    return hideSheetViews;
                }
                set {
                    hideSheetViews = value;
                    OnPropertyChanged("NotDrawings");
                }
            }

            public bool UseColors {
                get {
                    return useColors;
                }
                set {
                    useColors = value;
                    OnPropertyChanged("UseColors");
                }
            }

            public bool SheetMode {
                get {
                    return sheetMode;
                }
                set {
                    sheetMode = value;
                    OnPropertyChanged("SheetMode");
                    OnPropertyChanged("SheetMode");
                }
            }

            public bool IsRevitFM {
                get {
                    return isRevitFM;
                }
                set {
                    isRevitFM = value;
                    OnPropertyChanged("IsRevitFM");
                }
            }

            /// <summary>
            /// LoadData sets this to 30 when the session IsPublic and to 0 otherwise.
            /// </summary>
            public int UseColorHeight {
                get {
                    return useColorHeight;
                }
                set {
                    useColorHeight = value;
                    OnPropertyChanged("UseColorHeight");
                }
            }

            /// <summary>
            /// Always false.
            /// </summary>
            public bool SheetModeOff {
                get {
                    return false;
                }
            }

            /// <summary>
            /// True while at least one of the two extra column slots is free.
            /// </summary>
            public bool AddColumnEnabled {
                get {
                    if (!Extra1Visible) {
                        return true;
                    }
                    return !Extra2Visible;
                }
            }

            public string DisciplineName {
                get {
                    return disciplineName;
                }
                set {
                    disciplineName = value;
                    OnPropertyChanged("Discipline");
                }
            }

            public bool DisciplineVisible {
                get {
                    return !ConstantDisciplineVisible;
                }
            }

            public string SubDisciplineName {
                get {
                    return subDisciplineName;
                }
                set {
                    subDisciplineName = value;
                    OnPropertyChanged("SubDiscipline");
                    OnPropertyChanged("SubDisciplineVisible");
                    OnPropertyChanged("ConstantDisciplineVisible");
                }
            }

            /// <summary>
            /// True only when the name is neither null nor empty.
            /// </summary>
            public bool SubDisciplineVisible {
                get {
                    if (subDisciplineName != string.Empty) {
                        return subDisciplineName != null;
                    }
                    return false;
                }
            }

            /// <summary>
            /// The same literal LoadData puts at index 0 of ViewParametersMain.
            /// </summary>
            public string DisciplineColumnName {
                get {
                    return "Drawing.DOCM_DRAW_DISC";
                }
            }

            public string SubDisciplineColumnName {
                get {
                    return "Drawing.DOCM_DRAW_SUB_DISC";
                }
            }

            public int DisciplineIndex {
                get {
                    return disciplineIndex;
                }
                set {
                    disciplineIndex = value;
                    OnPropertyChanged("DisciplineIndex");
                }
            }

            public int SubDisciplineIndex {
                get {
                    return subDisciplineIndex;
                }
                set {
                    subDisciplineIndex = value;
                    OnPropertyChanged("SubDisciplineIndex");
                }
            }

            /// <summary>
            /// LoadData and the discipline combo turn this on for index 0. DisciplineVisible is its
            /// inverse, so a change raises both names.
            /// </summary>
            public bool ConstantDisciplineVisible {
                get {
                    return constantDisciplineVisible;
                }
                set {
                    if (constantDisciplineVisible != value) {
                        constantDisciplineVisible = value;
                        OnPropertyChanged("ConstantDisciplineVisible");
                        OnPropertyChanged("DisciplineVisible");
                    }
                }
            }

            public string ConstantDisciplineValue {
                get {
                    return constantDisciplineValue;
                }
                set {
                    if (constantDisciplineValue != value) {
                        constantDisciplineValue = value;
                        OnPropertyChanged("ConstantDisciplineValue");
                    }
                }
            }

            public string Message {
                get {
                    return message;
                }
                set {
                    message = value;
                    OnPropertyChanged("Message");
                }
            }

            public bool Extra1Visible {
                get {
                    return extra1Visible;
                }
                set {
                    if (extra1Visible != value) {
                        extra1Visible = value;
                        OnPropertyChanged("Extra1Visible");
                        OnPropertyChanged("AddColumnEnabled");
                    }
                }
            }

            public bool Extra2Visible {
                get {
                    return extra2Visible;
                }
                set {
                    if (extra2Visible != value) {
                        extra2Visible = value;
                        OnPropertyChanged("Extra2Visible");
                        OnPropertyChanged("AddColumnEnabled");
                    }
                }
            }

            public string Extra1Name {
                get {
                    return extra1Name;
                }
                set {
                    if (extra1Name != value) {
                        extra1Name = value;
                        OnPropertyChanged("Extra1Name");
                    }
                }
            }

            public string Extra2Name {
                get {
                    return extra2Name;
                }
                set {
                    if (extra2Name != value) {
                        extra2Name = value;
                        OnPropertyChanged("Extra2Name");
                    }
                }
            }

            /// <summary>
            /// Assigned only inside LoadData on the UI thread. It is null until the first load
            /// completes, and AddColumn_Click indexes it with the picker result.
            /// </summary>
            public System.Collections.Generic.List<string> ViewParametersRaw {
                get {
                    return viewParametersRaw;
                }
            }

            public System.Collections.Generic.List<string> ViewParameters {
                get {
                    return viewParameters;
                }
                set {
                    viewParameters = value;
                    OnPropertyChanged("ViewParameters");
                }
            }

            public System.Collections.Generic.List<string> ViewParametersMain {
                get {
                    return viewParametersMain;
                }
                set {
                    viewParametersMain = value;
                    OnPropertyChanged("ViewParametersMain");
                }
            }

            /// <summary>
            /// Runs on a pool thread and expects a Dispatcher as its argument. It fetches server
            /// settings and indexes uploaded fragments by external id. It loads the stored
            /// selection XML once per FamilyCount and resets the extra columns when FamilyCount
            /// changes. It then builds rows from Revit views on the UI thread, appends server-only
            /// fragments as Delete rows, sorts ticked rows first, and publishes List and
            /// ExistingUploads.
            /// </summary>
            public void LoadData(object dispatcher) {
                System.Windows.Threading.Dispatcher uiDispatcher = (System.Windows.Threading.Dispatcher)dispatcher;
                // Next stays disabled unless the rebuilt list starts with carried-over ticks.
                NextEnabled = false;
                IsRevitFM = Options.IsPublic;
                UseColorHeight = Options.IsPublic ? 30 : 0;
                byte[] hashKey = System.Text.Encoding.UTF8.GetBytes(Options.DisplayName);
                // uploadNames holds only the fragments of the current mode and becomes
                // ExistingUploads. sheetFragments and viewFragments hold both kinds and lose
                // entries as matching Revit views are found.
                System.Collections.Generic.Dictionary<string, string> uploadNames = new System.Collections.Generic.Dictionary<string, string>();
                System.Collections.Generic.Dictionary<string, PluginCore.RPC.ViewFragment> sheetFragments = new System.Collections.Generic.Dictionary<string, PluginCore.RPC.ViewFragment>();
                System.Collections.Generic.Dictionary<string, PluginCore.RPC.ViewFragment> viewFragments = new System.Collections.Generic.Dictionary<string, PluginCore.RPC.ViewFragment>();
                string geometrySelection = string.Empty;
                PluginCore.RPC.DrawingExportSettings settings = Options.BuildContext().GetDrawingExportSettings(Options.ElementTotal, new System.Nullable<int>(Options.FamilyCount));
                // Dictionary.Add throws on a repeated ExternalID in this mode's list, while the
                // two maps below simply keep the last fragment for a repeated id.
                foreach (PluginCore.RPC.ViewFragment fragment in SheetMode ? settings.Sheets : settings.Views) {
                    uploadNames.Add(fragment.ExternalID, fragment.SheetName);
                }
                foreach (PluginCore.RPC.ViewFragment fragment in settings.Sheets) {
                    sheetFragments[fragment.ExternalID] = fragment;
                }
                foreach (PluginCore.RPC.ViewFragment fragment in settings.Views) {
                    viewFragments[fragment.ExternalID] = fragment;
                }
                // Picks the newest among the building model's main upload, the sheets and the
                // views, to take its GeometrySelection. If BuildingModel or its MainUpload is
                // null, no sheet or view can replace it, so geometrySelection stays empty.
                PluginCore.RPC.ViewFragment latestUpload = settings.BuildingModel != null ? settings.BuildingModel.MainUpload : null;
                if (settings.Sheets.Count > 0) {
                    // OrderBy is stable and Last takes the final element, so among equal dates the
                    // fragment listed last wins.
                    PluginCore.RPC.ViewFragment latestSheet = System.Linq.Enumerable.Last(System.Linq.Enumerable.OrderBy(settings.Sheets, (PluginCore.RPC.ViewFragment fragment) => fragment.UploadedDate));
                    if (latestUpload != null && latestSheet.UploadedDate > latestUpload.UploadedDate) {
                        latestUpload = latestSheet;
                    }
                }
                if (settings.Views.Count > 0) {
                    PluginCore.RPC.ViewFragment latestView = System.Linq.Enumerable.Last(System.Linq.Enumerable.OrderBy(settings.Views, (PluginCore.RPC.ViewFragment fragment) => fragment.UploadedDate));
                    if (latestUpload != null && latestView.UploadedDate > latestUpload.UploadedDate) {
                        latestUpload = latestView;
                    }
                }
                if (latestUpload != null) {
                    geometrySelection = latestUpload.GeometrySelection;
                }
                // Settings come from XML only when FamilyCount differs from the last loaded one.
                // Because the marker starts at -1, the first run after a new model always loads,
                // unless FamilyCount itself is -1.
                if (lastGeometryModelId != Options.FamilyCount) {
                    lastGeometryModelId = new System.Nullable<int>(Options.FamilyCount);
                    Options.LoadFromXml(geometrySelection);
                }
                // On a FamilyCount change the old rows are dropped, so the ticks below come from
                // sheet sets instead of the previous list. Extra columns are restored from the
                // stored names: two names show both columns, and one name shows only the first.
                if (loadedModelId != Options.FamilyCount) {
                    List = null;
                    System.Collections.Generic.List<string> extraParameters = SheetMode ? Options.AddedIds : Options.DeletedIds;
                    Extra1Visible = extraParameters.Count > 0;
                    Extra2Visible = extraParameters.Count > 1;
                    if (Extra1Visible) {
                        Extra1Name = extraParameters[0];
                    }
                    if (Extra2Visible) {
                        Extra2Name = extraParameters[1];
                    }
                }
                loadedModelId = new System.Nullable<int>(Options.FamilyCount);
                UploadSession.FileReference discipline = SheetMode ? Options.SecondReference : Options.FirstReference;
                System.Collections.Generic.HashSet<string> selectedIds = new System.Collections.Generic.HashSet<string>();
                System.Collections.Generic.List<GeometryHelper.ExportModel.ExportItem> exportItems = new System.Collections.Generic.List<GeometryHelper.ExportModel.ExportItem>();
                // Revit document access and the bound property updates run synchronously on the UI
                // thread. selectedIds and exportItems are filled here and used after Invoke
                // returns.
                uiDispatcher.Invoke(new System.Windows.Forms.MethodInvoker(delegate {
                    // The two flags are SheetMode and its inverse.
                    System.Collections.Generic.IEnumerable<Autodesk.Revit.DB.View> views = RevitDocumentHelpers.GetViews(Options.GetDocument(), SheetMode, !SheetMode);
                    viewParametersRaw = RevitDocumentHelpers.GetParameterNames(views, false, true, true);
                    System.Collections.Generic.List<string> parameters = new System.Collections.Generic.List<string>();
                    parameters.Add("<none>");
                    parameters.AddRange(viewParametersRaw);
                    ViewParameters = parameters;
                    System.Collections.Generic.List<string> mainParameters = new System.Collections.Generic.List<string>();
                    mainParameters.Add("Drawing.DOCM_DRAW_DISC");
                    mainParameters.AddRange(viewParametersRaw);
                    ViewParametersMain = mainParameters;
                    ConstantDisciplineValue = discipline.Title;
                    DisciplineName = discipline.Id;
                    SubDisciplineName = discipline.Location;
                    if (SheetMode) {
                        UseColors = Options.ShouldCompress;
                    } else {
                        UseColors = Options.ShouldOverwrite;
                    }
                    // IndexOf gives -1 for a missing or null name, and Max clamps it to 0, which
                    // selects the first entry and turns on the constant discipline.
                    DisciplineIndex = System.Math.Max(0, ViewParametersMain.IndexOf(DisciplineName));
                    SubDisciplineIndex = System.Math.Max(0, ViewParameters.IndexOf(SubDisciplineName));
                    ConstantDisciplineVisible = DisciplineIndex == 0;
                    // With no previous rows, the initial ticks come from the session's stored
                    // sheet set names, in sheet mode only. Otherwise, ticks carry over from the
                    // previous list by unique id.
                    if (List == null || List.Count == 0) {
                        if (SheetMode && Options.Tags != null) {
                            // This call is already on the dispatcher's own thread, so WPF runs the
                            // delegate inline instead of queuing it.
                            uiDispatcher.Invoke(new System.Windows.Forms.MethodInvoker(delegate {
                                System.Collections.Generic.List<Autodesk.Revit.DB.ViewSheetSet> sheetSets = RevitDocumentHelpers.GetViewSheetSets(Options.GetDocument());
                                foreach (string sheetSetName in Options.Tags) {
                                    Autodesk.Revit.DB.ViewSheetSet sheetSet = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(sheetSets, (Autodesk.Revit.DB.ViewSheetSet set) => set.Name == sheetSetName));
                                    if (sheetSet == null) {
                                        continue;
                                    }
                                    foreach (Autodesk.Revit.DB.View setView in sheetSet.Views) {
                                        // Only the sheet members of each named set are collected,
                                        // and set names not found in the document are skipped.
                                        if (setView is Autodesk.Revit.DB.ViewSheet || setView.ViewType == Autodesk.Revit.DB.ViewType.DrawingSheet) {
                                            selectedIds.Add(setView.UniqueId);
                                        }
                                    }
                                }
                            }), System.Array.Empty<object>());
                        }
                    } else {
                        foreach (GeometryHelper.ExportModel.ExportItem existing in List) {
                            if (existing.IsSelected) {
                                selectedIds.Add(existing.uniqueId);
                            }
                        }
                    }
                    foreach (Autodesk.Revit.DB.View view in views) {
                        GeometryHelper.ExportModel.ExportItem item = new GeometryHelper.ExportModel.ExportItem();
                        item.elementId = view.Id.IntegerValue;
                        item.Name = view.Name;
                        item.IsSelected = false;
                        item.Discipline = null;
                        item.uniqueId = view.UniqueId;
                        if (selectedIds.Contains(item.uniqueId)) {
                            item.IsSelected = true;
                        }
                        item.LastUpload = string.Empty;
                        // lookupId is the hashed form of the unique id. Server fragments are
                        // matched by the raw id or the hashed id, checking sheets before views.
                        string lookupId = RevitDocumentHelpers.HashWithSalt(item.uniqueId, hashKey);
                        PluginCore.RPC.ViewFragment uploaded;
                        if (sheetFragments.TryGetValue(item.uniqueId, out uploaded) || viewFragments.TryGetValue(item.uniqueId, out uploaded) || sheetFragments.TryGetValue(lookupId, out uploaded) || viewFragments.TryGetValue(lookupId, out uploaded)) {
                            // Converted to local time and formatted with the round-trip "o"
                            // pattern.
                            item.LastUpload = uploaded.UploadedDate.ToLocalTime().ToString("o");
                        }
                        item.ActionList = new System.Collections.Generic.List<UploadSession.ChangeRecord.ChangeKind>();
                        // A view already known to the server may be updated or deleted; anything
                        // else can only be New. The first entry is the default action.
                        if (uploadNames.ContainsKey(item.uniqueId) || uploadNames.ContainsKey(lookupId)) {
                            item.ActionList.Add(UploadSession.ChangeRecord.ChangeKind.Update);
                            item.ActionList.Add(UploadSession.ChangeRecord.ChangeKind.Delete);
                        } else {
                            item.ActionList.Add(UploadSession.ChangeRecord.ChangeKind.New);
                        }
                        // A remembered action for the unique id wins over the default, so the
                        // user's choice survives reloads while this model's map lives. Assigning
                        // Action below writes back into the map as well.
                        if (!actionsByUniqueId.ContainsKey(item.uniqueId)) {
                            actionsByUniqueId[item.uniqueId] = item.ActionList[0];
                        }
                        item.Action = actionsByUniqueId[item.uniqueId];
                        if (view is Autodesk.Revit.DB.ViewSheet) {
                            Autodesk.Revit.DB.ViewSheet sheet = view as Autodesk.Revit.DB.ViewSheet;
                            item.SheetNumber = sheet.SheetNumber;
                            // Removing matched fragments leaves only server entries with no Revit
                            // counterpart, and those become Delete rows after Invoke.
                            sheetFragments.Remove(item.uniqueId);
                            sheetFragments.Remove(lookupId);
                        } else {
                            item.ViewType = view.ViewType.ToString();
                            if (view.GenLevel != null) {
                                item.LevelName = view.GenLevel.Name;
                            }
                            viewFragments.Remove(item.uniqueId);
                            viewFragments.Remove(lookupId);
                            // The row is built and its fragments removed before this skip, so a
                            // hidden view still counts as present and produces no Delete row.
                            if (HideSheetViews && view.ParametersMap.Contains("Sheet Number")) {
                                continue;
                            }
                        }
                        // For public sessions, a sheet is dropped when none of its viewports shows
                        // a view with a level; since All is true for an empty sequence, a sheet
                        // with no viewports is dropped too. A plain view is dropped when it has no
                        // level.
                        if (Options.IsPublic) {
                            if (view is Autodesk.Revit.DB.ViewSheet) {
                                if (System.Linq.Enumerable.All(SheetViewports.GetViewportInfos((Autodesk.Revit.DB.ViewSheet)view, false), (SheetViewports.ViewportInfo entry) => entry.View.GenLevel == null)) {
                                    continue;
                                }
                            } else if (view.GenLevel == null) {
                                continue;
                            }
                        }
                        exportItems.Add(item);
                        // The row is already in exportItems, so parameter values set after adding
                        // still appear on it.
                        if (view.ParametersMap.Contains(DisciplineName)) {
                            item.Discipline = RevitDocumentHelpers.GetParameterDisplayValue(view.ParametersMap[DisciplineName], Options.GetDocument());
                        }
                        if (view.ParametersMap.Contains(SubDisciplineName)) {
                            item.SubDiscipline = RevitDocumentHelpers.GetParameterDisplayValue(view.ParametersMap[SubDisciplineName], Options.GetDocument());
                        }
                        if (Extra1Visible && view.ParametersMap.Contains(Extra1Name)) {
                            item.Extra1 = RevitDocumentHelpers.GetParameterDisplayValue(view.ParametersMap[Extra1Name], Options.GetDocument());
                        }
                        if (Extra2Visible && view.ParametersMap.Contains(Extra2Name)) {
                            item.Extra2 = RevitDocumentHelpers.GetParameterDisplayValue(view.ParametersMap[Extra2Name], Options.GetDocument());
                        }
                    }
                }), System.Array.Empty<object>());
                // Leftover fragments of the current mode become rows with no element (id 0),
                // ticked and fixed to Delete.
                foreach (PluginCore.RPC.ViewFragment fragment in (SheetMode ? sheetFragments : viewFragments).Values) {
                    GeometryHelper.ExportModel.ExportItem item = new GeometryHelper.ExportModel.ExportItem();
                    item.elementId = 0;
                    item.Name = fragment.SheetName;
                    item.IsSelected = true;
                    item.Discipline = null;
                    item.uniqueId = fragment.ExternalID;
                    item.LastUpload = fragment.UploadedDate.ToLocalTime().ToString("o");
                    item.ActionList = new System.Collections.Generic.List<UploadSession.ChangeRecord.ChangeKind>() {
                        UploadSession.ChangeRecord.ChangeKind.Delete
                    };
                    item.Action = item.ActionList[0];
                    exportItems.Add(item);
                }
                // Ticked rows sort first. List.Sort is not stable, so order within each group may
                // change.
                exportItems.Sort((GeometryHelper.ExportModel.ExportItem first, GeometryHelper.ExportModel.ExportItem second) => second.IsSelected.CompareTo(first.IsSelected));
                List = new NotifyingCollection<GeometryHelper.ExportModel.ExportItem>(exportItems);
                // Next is enabled only when ticks came from sheet sets or the previous list.
                // Ticked Delete rows alone are not in selectedIds, so they do not enable it.
                if (selectedIds.Count != 0) {
                    SetNextEnabled(true);
                }
                ExistingUploads = uploadNames;
            }

            /// <summary>
            /// Takes object so it can serve as a WaitCallback, and the argument must be a boxed
            /// bool.
            /// </summary>
            internal void SetNextEnabled(object a) {
                NextEnabled = (bool)a;
            }

            /// <summary>
            /// Runs through the AsyncOperation, and handlers receive a null sender and null args.
            /// </summary>
            private void RaiseRefreshed(object a) {
                if (refreshed != null) {
                    refreshed.Invoke(null, null);
                }
            }

            /// <summary>
            /// One grid row. It is either a Revit view or sheet with a positive elementId, or a
            /// server-only upload with elementId 0.
            /// </summary>
            public sealed class ExportItem : System.ComponentModel.INotifyPropertyChanged {
                private bool isSelected;

                private string discipline;

                private string subDiscipline;

                private string name;

                private string viewType;

                private string levelName;

                private string sheetNumber;

                private System.Collections.Generic.List<UploadSession.ChangeRecord.ChangeKind> actionList;

                private UploadSession.ChangeRecord.ChangeKind action;

                private string lastUpload;

                private string extra1;

                private string extra2;

                public string uniqueId;

                public int elementId;

                /// <summary>
                /// Each row loads its own preview icon from the embedded resources when it is
                /// constructed.
                /// </summary>
                private System.Windows.Media.ImageSource previewIcon = EmbeddedResourceLoader.LoadResourceImage(System.Reflection.Assembly.GetExecutingAssembly(), "Resources/File/Preview.png");

                public ExportItem() {
                }

                public void RaisePropertyChanged(string propertyName) {
                    if (PropertyChanged != null) {
                        PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                    }
                }

                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

                /// <summary>
                /// A change raises IsSelected and CanPreview. A row with no ActionList and
                /// elementId 0 cannot be ticked: the stored value is forced back to false, though
                /// both notifications still fire.
                /// </summary>
                public bool IsSelected {
                    get {
                        return isSelected;
                    }
                    set {
                        if (isSelected != value) {
                            isSelected = value;
                            if (ActionList == null) {
                                if (elementId == 0) {
                                    isSelected = false;
                                }
                            }
                            RaisePropertyChanged("IsSelected");
                            RaisePropertyChanged("CanPreview");
                        }
                    }
                }

                public string Discipline {
                    get {
                        return discipline;
                    }
                    set {
                        discipline = value;
                    }
                }

                public string SubDiscipline {
                    get {
                        return subDiscipline;
                    }
                    set {
                        subDiscipline = value;
                    }
                }

                public string Name {
                    get {
                        return name;
                    }
                    set {
                        name = value;
                    }
                }

                public string ViewType {
                    get {
                        return viewType;
                    }
                    set {
                        viewType = value;
                    }
                }

                public string SheetNumber {
                    get {
                        return sheetNumber;
                    }
                    set {
                        sheetNumber = value;
                    }
                }

                public string LevelName {
                    get {
                        return levelName;
                    }
                    set {
                        if (levelName != value) {
                            levelName = value;
                            RaisePropertyChanged("LevelName");
                        }
                    }
                }

                public System.Collections.Generic.List<UploadSession.ChangeRecord.ChangeKind> ActionList {
                    get {
                        return actionList;
                    }
                    set {
                        actionList = value;
                    }
                }

                /// <summary>
                /// Setting the action also records it in the static map under the unique id, so
                /// LoadData restores it on the next rebuild. Rows without a unique id are not
                /// recorded.
                /// </summary>
                public UploadSession.ChangeRecord.ChangeKind Action {
                    get {
                        return action;
                    }
                    set {
                        action = value;
                        if (uniqueId != null) {
                            GeometryHelper.ExportModel.actionsByUniqueId[uniqueId] = value;
                        }
                    }
                }

                public string LastUpload {
                    get {
                        return lastUpload;
                    }
                    set {
                        lastUpload = value;
                    }
                }

                public string Extra1 {
                    get {
                        return extra1;
                    }
                    set {
                        extra1 = value;
                    }
                }

                public string Extra2 {
                    get {
                        return extra2;
                    }
                    set {
                        extra2 = value;
                    }
                }

                /// <summary>
                /// Server-only rows have id 0, so they show no preview.
                /// </summary>
                public bool CanPreview {
                    get {
                        return elementId > 0;
                    }
                }

                public System.Windows.Media.ImageSource PreviewIcon {
                    get {
                        return previewIcon;
                    }
                    set {
                        previewIcon = value;
                    }
                }
            }
        }
    }
}
