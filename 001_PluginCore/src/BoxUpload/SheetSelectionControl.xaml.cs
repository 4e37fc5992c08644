/*
 * A wizard page where the user confirms how each pending sheet upload is named and which of its
 * viewports is used. OnLoad clears the list and queues ExportViewModel.LoadSheets on the thread
 * pool. LoadSheets matches the session's non-delete PendingChanges against the server's drawing
 * export settings, reads each sheet's viewports from the Revit document on the UI dispatcher, and
 * then enables Next. OnEnter checks the sheet names, writes the chosen viewport id and file path
 * back onto each matching change record, stores the name format in Options.Version, and then
 * raises Completed. SheetItem reads the shared name format through a static reference to the view
 * model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;

using MessageBox = System.Windows.MessageBox;

namespace BoxUpload
{
    /// <summary>
    /// Interaction logic for SheetConfigurationPage.xaml
    /// </summary>
    public sealed partial class SheetConfigurationPage : UserControl, IWizardPage
    {
        /// <summary>
        /// Backing field for NextEnabledChanged. It is raised only by the forwarding handler that
        /// the constructor attaches to the view model.
        /// </summary>
        private EventHandler nextEnabledChanged;

        public SheetConfigurationPage()
        {
            InitializeComponent();
            SetViewModel(new SheetConfigurationPage.ExportViewModel());
            // The lambda reads nextEnabledChanged each time it runs, not once here, so handlers
            // added to the page after construction still receive the view model's notifications.
            GetViewModel().AddNextEnabledChangedHandler((sender, e) =>
            {
                if (this.nextEnabledChanged != null)
                    this.nextEnabledChanged(sender, e);
            });
        }

        public UploadSession GetOptions() { return GetViewModel().Options; }
        public UploadSession Options { set { GetViewModel().Options = value; } }

        public string Title { get { return ResourceStrings.Get(445975691); } }
        //! Empty page
        public bool SkipPage
        {
            get
            {
                // The page is skipped unless validation is on and at least one pending change is
                // not a Delete. For example, two changes that are both Delete give a count of 0,
                // so the page is skipped; a null PendingChanges also skips it.
                var options = GetViewModel().Options;

                if ((options.ShouldValidate) && (options.PendingChanges != null))
                {
                    var sheets = GetViewModel().Options.PendingChanges;
                    return sheets.Count(sheet => sheet.Kind != UploadSession.ChangeRecord.ChangeKind.Delete) == 0;
                }
                return true;
            }
        }

        public bool NextEnabled { get { return GetViewModel().NextEnabled; } }

        public SheetConfigurationPage.ExportViewModel GetViewModel() { return (SheetConfigurationPage.ExportViewModel)this.DataContext; }
        public void SetViewModel(SheetConfigurationPage.ExportViewModel viewModel) { this.DataContext = viewModel; }

        public event EventHandler NextEnabledChanged { add { nextEnabledChanged += value; } remove { nextEnabledChanged -= value; } }

        /// <summary>
        /// Read <see cref="DocumentSheet"/>s from Revit. 
        /// </summary>
        public void OnLoad()
        {
            // Clearing List raises PropertyChanged, so the bound grid empties before the
            // background load refills it.
            GetViewModel().List = null;

            // Non-Blocking.
            ThreadPool.QueueUserWorkItem(GetViewModel().LoadSheets, this.Dispatcher);
        }

        void IWizardPage.Activate() { OnEnter(); }

        /// <summary>
        /// Deactivating the page starts a fresh load of the sheets.
        /// </summary>
        void IWizardPage.Deactivate() { OnLoad(); }

        private CompletionHandler completed;
        public event CompletionHandler Completed { add { completed += value; } remove { completed -= value; } }

        public void OnEnter()
        {
            // With no Completed subscriber, nothing is validated or copied into Options.
            if (completed == null)
                return;

            var sheetNames = GetViewModel().Options.PendingChanges.Select(sheet => sheet.Description);
            string repName = null;

            // Stops at the first invalid description, shows it in a message, and returns without
            // raising Completed. The user stays on the page and no record is changed.
            foreach (var n in sheetNames)
            {
                repName = n;
                if (StringChecks.IsInvalidName(repName))
                {
                    MessageBox.Show(ResourceStrings.Get(445975705) + repName + ResourceStrings.Get(445975730), ResourceStrings.Get(445975667));
                    return;
                }
            }

            // Both maps are keyed by sheet element id and read from the loaded SheetItems. A later
            // item with the same SheetId overwrites an earlier one.
            var calbedexViewPortLookup = new Dictionary<int, int>();
            var calbedexFileStoreLookup = new Dictionary<int, string>();

            foreach (var primarySheet in GetViewModel().List)
            {
                // Store Calbedex Selected View Port and File path.
                calbedexViewPortLookup[primarySheet.SheetId] = primarySheet.ViewPortList.Count > 0 ? primarySheet.ViewPortList[Math.Max(0, primarySheet.SelectedViewPortIndex)].ViewPortId : 0;
                calbedexFileStoreLookup[primarySheet.SheetId] = primarySheet.FileStorePath;
            }

            // Store single Calbedex Revision ID.
            foreach (var revision in GetViewModel().Options.PendingChanges)
            {
                // Only records whose ElementId matches a loaded sheet are updated. Deleted sheets
                // and sheets the server did not know keep their ParentId and Value unchanged.
                if (calbedexViewPortLookup.ContainsKey(revision.ElementId))
                {
                    // An id of 0 or less, as stored for a sheet without viewports, becomes a null
                    // ParentId instead of 0.
                    revision.ParentId = calbedexViewPortLookup[revision.ElementId] <= 0 ? (int?)null : calbedexViewPortLookup[revision.ElementId];
                    revision.Value = calbedexFileStoreLookup[revision.ElementId];
                }
            }

            // These options should be the same between all sheets.
            GetViewModel().Options.Version = GetViewModel().NameFormatIndex;

            // Signals the wizard only after all choices are copied into Options.
            completed();
        }

        private void LevelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Acts only after loading has finished (NextEnabled) and when a real selection was
            // made. It then raises a change notification on every sheet so their bound text is
            // read again.
            if (GetViewModel().NextEnabled && e.AddedItems.Count > 0 && LevelComboBox.SelectedIndex >= 0)
            {
                foreach (var sheet in GetViewModel().List)
                    sheet.NotifyChanged(ResourceStrings.Get(445975601));
            }
        }

        private void ViewPortComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sender's DataContext is the SheetItem of the row whose viewport combo changed.
            var revision = ((ComboBox)sender).DataContext as ExportViewModel.SheetItem;
            var viewportIndex = ((ComboBox)sender).SelectedIndex;
            // A combo that drops to no selection (-1) while the item already holds a valid index
            // is ignored, so the earlier choice is kept.
            if (revision.SelectedViewPortIndex >= 0 && viewportIndex < 0)
                return; // Suppress.
            revision.SelectedViewPortIndex = viewportIndex;

            if (revision.SelectedViewPortIndex >= 0)
                revision.LevelName = revision.ViewPortList[revision.SelectedViewPortIndex].LevelName;
            else
            {
                // When both the item and the combo have no selection, the item falls back to the
                // first viewport and a change is raised so the display refreshes.
                revision.SelectedViewPortIndex = 0;
                revision.NotifyChanged(ResourceStrings.Get(445975581));
            }
        }

        public static string FormatSheetName(string self, string other, int position)
        {
            // A null second part always returns the first part, whatever the position.
            if (other == null)
                return self;

            switch (position)
            {
                // Position 0 and any unlisted value, such as -1 or 7, give self alone. Position 1
                // gives other alone. Positions 2 and 3 join both parts with the same separator, in
                // opposite order.
                default:
                case 0: return self;
                case 1: return other;
                case 2: return other + ResourceStrings.Get(445988216) + self;
                case 3: return self + ResourceStrings.Get(445988216) + other;
            }
        }

        public sealed class ExportViewModel : INotifyPropertyChanged
        {
            /// <summary>
            /// The upload session this page reads and writes. The page replaces it through its
            /// Options setter.
            /// </summary>
            public UploadSession Options;

            private NotifyingCollection<SheetItem> list;

            public bool SheetModeOff { get { return true; } }

            public NotifyingCollection<SheetItem> List
            {
                get { return list; }
                set
                {
                    list = value;
                    NotifyOfPropertyChange(ResourceStrings.Get(445981738));
                }
            }

            private event PropertyChangedEventHandler propertyChanged;

            /// <summary>
            /// True when the session's SecondReference has a non-empty Id or Title.
            /// </summary>
            public bool DisciplineVisible { get { return ((Options.SecondReference.Id != string.Empty) && (Options.SecondReference.Id != null)) || ((Options.SecondReference.Title != string.Empty) && (Options.SecondReference.Title != null)); } }
            public bool SubDisciplineVisible { get { return (Options.SecondReference.Location != string.Empty) && (Options.SecondReference.Location != null); } }

            public bool FileStoreVisible { get { return false; } }

            //! Property Changed Event Declare and Impl.
            public event PropertyChangedEventHandler PropertyChanged { add { propertyChanged += value; } remove { propertyChanged -= value; } }

            private event EventHandler nextEnabledChanged;

            public void AddNextEnabledChangedHandler(EventHandler eventHandler) { nextEnabledChanged += eventHandler; }
            public void RemoveNextEnabledChangedHandler(EventHandler eventHandler) { nextEnabledChanged -= eventHandler; }

            /// <summary>
            /// Starts false. LoadSheets sets it to false at the start and true at the end, and
            /// every assignment raises nextEnabledChanged, even when the value does not change.
            /// </summary>
            private bool nextEnabled = false;
            public bool NextEnabled
            {
                get { return nextEnabled; }
                set
                {
                    nextEnabled = value;
                    if (nextEnabledChanged != null)
                        nextEnabledChanged(this, null);
                }
            }

            private int nameFormatIndex = 0;

            public int NameFormatIndex
            {
                get { return nameFormatIndex; }
                set
                {
                    nameFormatIndex = value;
                    NotifyOfPropertyChange(ResourceStrings.Get(445975793));
                }
            }
            /// <summary>
            /// Four display formats. Their order matches the positions 0–3 handled by
            /// FormatSheetName.
            /// </summary>
            private string[] nameFormats = new string[] { ResourceStrings.Get(445983549), ResourceStrings.Get(445983426), ResourceStrings.Get(445975753), ResourceStrings.Get(445975781) };
            public string[] NameFormats { get { return nameFormats; } }

            private void NotifyOfPropertyChange(string propertyName)
            {
                if (propertyChanged != null)
                    propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            private void EnableNext()
            { NextEnabled = true; }

            /// <summary>
            /// Read <see cref="DocumentSheet"/>s from Revit. 
            /// </summary>
            public void LoadSheets(object o)
            {
                // Runs on a thread-pool thread. The state argument is the page's Dispatcher,
                // passed by OnLoad.
                var dispatcher = (Dispatcher)o;

                NextEnabled = false;

                // This method is called from another thread in order for the UI to not
                // appear completely unresponsive.

                var revisionLookup = new Dictionary<string, PluginCore.RPC.ViewFragment>();
                // Server records are keyed by ExternalID. With duplicate ids, the last record
                // wins.
                var docSheets = Options.BuildContext().GetDrawingExportSettings(Options.ElementTotal, Options.FamilyCount);
                if (docSheets.Sheets != null)
                    foreach (var sheet in docSheets.Sheets)
                        revisionLookup[sheet.ExternalID] = sheet;

                // Set before any SheetItem is built, because CalbedexName on every item reads
                // NameFormatIndex through this static reference.
                SheetItem.ViewModel = this;
                // Restores the format chosen earlier. OnEnter writes it back to Options.Version.
                NameFormatIndex = Options.Version;

                var revit_sheet_recs = new List<SheetItem>();
                // Syncronous dispatcher call.
                dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() =>

                        // The sheets are the ones the sheet selection page put into the session
                        // (its PendingChanges), keyed on the server by their external id.
                        revit_sheet_recs.AddRange(from sheet in Options.PendingChanges
                         where sheet.Kind != UploadSession.ChangeRecord.ChangeKind.Delete
                               && revisionLookup.ContainsKey(sheet.ExternalId)
                         select new SheetItem
                         {
                             // Every row starts with placeholder level and discipline values. A
                             // viewport selection later replaces LevelName.
                             Label = sheet.ExternalId,
                             SheetId = sheet.ElementId,
                             Name = sheet.Description,
                             Number = sheet.Source,

                             LevelName = "<None>",
                             Discipline = "<None>",
                             SubDiscipline = "<None>",

                             // The server's record carries no viewports: they are read from the
                             // sheet in the document, with the level of each placed view.
                             ViewPortList = ((Autodesk.Revit.DB.ViewSheet)Options.GetDocument().GetElement(new Autodesk.Revit.DB.ElementId(sheet.ElementId))).GetAllViewports()
                                                                          .Select(id => (Autodesk.Revit.DB.Viewport)Options.GetDocument().GetElement(id))
                                                                          .Select(vp => new ViewPortItem() { Name = vp.Name, ViewPortId = vp.Id.IntegerValue, LevelName = ((Autodesk.Revit.DB.View)Options.GetDocument().GetElement(vp.ViewId)).GenLevel?.Name })
                                                                          .OrderBy(vp => vp.Name)
                                                                          .ToList()
                         })
                ));

                // Sort based on sheet name.
                revit_sheet_recs.Sort((SheetItem lhs, SheetItem rhs) => rhs.Name.CompareTo(lhs.Name));

                //! Update.
                List = new NotifyingCollection<SheetItem>(revit_sheet_recs);

                // Next is enabled only after List has been replaced with the loaded sheets.
                EnableNext();
            }

            public sealed class SheetItem : INotifyPropertyChanged
            {
                private event PropertyChangedEventHandler propertyChanged;
                private string name;
                private string number;
                private string levelName;
                private string discipline;
                private string subDiscipline;
                private List<ViewPortItem> viewPortList;

                /// <summary>
                /// Starts at 0, the first viewport. The combo handler can set it to -1, and the
                /// readers below treat -1 as 0.
                /// </summary>
                private int selectedViewPortIndex;

                public void NotifyChanged(string propertyName)
                {
                    if (propertyChanged != null)
                        propertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }

                //! Property Changed Event Declare and Impl.
                public event PropertyChangedEventHandler PropertyChanged { add { propertyChanged += value; } remove { propertyChanged -= value; } }

                public string Name { get { return name; } set { name = value; } }
                public string Number { get { return number; } set { number = value; } }

                /// <summary>
                /// The display name is built from Name and Number using the view model's current
                /// format. The LevelComboBox handler refreshes it by raising change notifications
                /// on every item.
                /// </summary>
                public string CalbedexName { get { return FormatSheetName(Name, Number, ViewModel.NameFormatIndex); } }

                /// <summary>
                /// LevelName and Discipline raise a change only when the value actually differs.
                /// SubDiscipline never raises one.
                /// </summary>
                public string LevelName { set { if (levelName != value) { levelName = value; NotifyChanged(ResourceStrings.Get(445975850)); } } get { return levelName; } }
                public string Discipline { set { if (discipline != value) { discipline = value; NotifyChanged(ResourceStrings.Get(445975866)); } } get { return discipline; } }
                public string SubDiscipline { set { subDiscipline = value; } get { return subDiscipline; } }

                private string fileStorePath;

                public string Label;
                public int SheetId;
                /// <summary>
                /// Static, so it is shared by all items, and LoadSheets overwrites it on each load.
                /// </summary>
                public static ExportViewModel ViewModel;

                public List<ViewPortItem> ViewPortList { get { return viewPortList; } set { viewPortList = value; } }
                public int SelectedViewPortIndex { get { return selectedViewPortIndex; } set { selectedViewPortIndex = value; } }

                /// <summary>
                /// Shows the combo only when there is a choice (two or more viewports). Hidden
                /// still keeps its layout space.
                /// </summary>
                public System.Windows.Visibility ViewPortComboVisibility { get { return ViewPortList.Count > 1 ? Visibility.Visible : Visibility.Hidden; } }
                /// <summary>
                /// A single viewport is shown as text instead. Collapsed removes the text from the
                /// layout for zero or several viewports.
                /// </summary>
                public System.Windows.Visibility ViewPortTextVisibility { get { return ViewPortList.Count == 1 ? Visibility.Visible : Visibility.Collapsed; } }

                /// <summary>
                /// Returns an empty string when there are no viewports. A negative selected index
                /// reads the first viewport.
                /// </summary>
                public string ViewPortText { get { return ViewPortList.Count > 0 ? ViewPortList[SelectedViewPortIndex >= 0 ? SelectedViewPortIndex : 0].Name : string.Empty; } }

                public string FileStorePath { get { return fileStorePath; } set { fileStorePath = value; } }
            }

            public sealed class ViewPortItem
            {
                private string name;
                /// <summary>
                /// Level of the viewport's view. It is null when that view has no associated level.
                /// </summary>
                public string LevelName;

                /// <summary>
                /// Integer value of the viewport's element id. OnEnter stores it on the change
                /// record as ParentId.
                /// </summary>
                public int ViewPortId;

                public string Name { get { return name; } set { name = value; } }
            }
        }
    }
}
