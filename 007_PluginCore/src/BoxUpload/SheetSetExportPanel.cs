/*
 * Wizard page for choosing what an upload includes (settings, sheets, views, a phase and a design
 * option) and for deleting sheet sets from the Revit document. BeginLoadSheets runs the view
 * model's LoadSheetData on a thread-pool thread, passing the page's Dispatcher. That method asks
 * the remote service about earlier uploads in the background, then switches to the UI thread to
 * read sheet sets, phases and design options from the document. CommitSelection copies the view
 * model's choices into the shared UploadSession held in the view model's Settings field and raises
 * ExportRequested. The session must be assigned through Options before either call, since both
 * dereference it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using PluginCore.RPC;
using Visibility = System.Windows.Visibility;

namespace BoxUpload
{

    public sealed partial class AgendaPage : UserControl, IWizardPage
    {
        public AgendaPage()
        {
            this.InitializeComponent();
            this.SetViewModel(new AgendaPage.ExportViewModel());
            // GetViewModel casts DataContext, so this subscription has to follow SetViewModel.
            this.GetViewModel().PropertyChanged += new PropertyChangedEventHandler(this.ViewModelPropertyChanged);
        }

        public UploadSession GetSettings()
        {
            return this.GetViewModel().Settings;
        }

        /// <summary>
        /// Replaces the session on the view model; loading, committing and deleting all read it
        /// from there.
        /// </summary>
        public UploadSession Options
        {
            set
            {
                this.GetViewModel().Settings = value;
            }
        }

        public string Title
        {
            get
            {
                return "Delete sheet Sets";
            }
        }

        public AgendaPage.ExportViewModel GetViewModel()
        {
            return (AgendaPage.ExportViewModel)this.DataContext;
        }

        public void SetViewModel(AgendaPage.ExportViewModel viewModel)
        {
            this.DataContext = viewModel;
        }

        public bool NextEnabled
        {
            get
            {
                return this.GetViewModel().NextEnabled;
            }
        }

        /// <summary>
        /// The page reports itself as skippable whenever the session's IsEnabled flag is true.
        /// </summary>
        public bool SkipPage
        {
            get
            {
                return this.GetSettings().IsEnabled;
            }
        }

        public event CompletionHandler ExportRequested;
        public event EventHandler StateChanged;

        /// <summary>
        /// Only the three flags that NextEnabled reads are forwarded, so StateChanged listeners can
        /// re-query NextEnabled without hearing about other property changes.
        /// </summary>
        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "BasicsChecked" && e.PropertyName != "SheetsChecked" && e.PropertyName != "ViewsChecked")
                return;
            if (this.StateChanged != null)
                this.StateChanged(sender, e);

        }

        /// <summary>
        /// The Dispatcher travels as the work item's state object; LoadSheetData casts it back and
        /// uses it to reach the UI thread.
        /// </summary>
        public void BeginLoadSheets()
        {
            ThreadPool.QueueUserWorkItem(this.GetViewModel().LoadSheetData, this.Dispatcher);
        }

        /// <summary>
        /// Activating the page writes the current choices to the session and fires ExportRequested.
        /// </summary>
        void IWizardPage.Activate()
        {
            CommitSelection();
        }

        /// <summary>
        /// Leaving the page starts a fresh background load of remote upload state and document
        /// data.
        /// </summary>
        void IWizardPage.Deactivate()
        {
            BeginLoadSheets();
        }

        public void CommitSelection()
        {
            // With no ExportRequested subscriber, the session is left entirely unchanged.
            if (this.ExportRequested == null)
                return;
            UploadSession options = this.GetSettings();
            AgendaPage.ExportViewModel viewModel = this.GetViewModel();
            options.ShouldSync = viewModel.ViewsChecked;
            options.ShouldUpload = viewModel.BasicsChecked;
            options.ShouldValidate = viewModel.SheetsChecked;
            options.Tags = null;
            options.PendingChanges.Clear();
            options.Changes.Clear();
            // Index 0 turns ShouldExport off and leaves Owner and Region untouched, so they keep
            // any earlier values.
            if (viewModel.SelectedRoomPhaseIndex != 0)
            {
                // Owner gets a real phase name only beyond the two placeholder entries. With the
                // list [two placeholders, "Existing", "New"] and index 3, Owner is "New"; index 1
                // gives null.
                options.Owner = viewModel.RoomPhases == null || viewModel.RoomPhases.Count <= 2 || viewModel.SelectedRoomPhaseIndex <= 1 ? null : viewModel.RoomPhases[viewModel.SelectedRoomPhaseIndex];
                // Region is set only while the design option picker is visible and a
                // non-placeholder entry (index above 0) is chosen; otherwise it is null.
                options.Region = viewModel.DesignOptionsEnabled != Visibility.Visible || viewModel.SelectedDesignOptionIndex <= 0 ? null : viewModel.DesignOptions[viewModel.SelectedDesignOptionIndex];
            }
            else
                options.ShouldExport = false;
            // Tags is filled only when both sheets and sheet sets are checked. It holds the
            // ToString text of each selected list item; otherwise it stays null after the reset
            // above.
            if (viewModel.SheetsChecked && viewModel.SheetsSetsChecked)
            {
                options.Tags = new List<string>();
                foreach (object selectedItem in this.SheetList.SelectedItems)
                    options.Tags.Add(selectedItem.ToString());
            }
            this.ExportRequested();
        }

        private void SheetListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sets only the raw selection flag; the DeleteEnabled getter additionally requires
            // SheetsSetsChecked.
            this.GetViewModel().DeleteEnabled = (e.Source as ListBox).SelectedItems.Count > 0;
        }

        private void DeleteSheetSetsButtonClicked(object sender, RoutedEventArgs e)
        {
            // ToArray takes a snapshot, so deleting elements does not alter the sequence while it
            // is being walked. Matching is by name, so every set that shares a selected name is
            // deleted.
            foreach (ViewSheetSet viewSheetSet in RevitDocumentHelpers.GetViewSheetSets(this.GetSettings().GetDocument()).ToArray<ViewSheetSet>())
            {
                if (this.SheetList.SelectedItems.Contains(((Element)viewSheetSet).Name))
                    this.GetSettings().GetDocument().Delete(viewSheetSet.Id);
            }
            // Rebuilds the name list so the deleted sets drop out of the bound list.
            this.GetViewModel().LoadAllSheetSets();
        }

        /// <summary>
        /// State behind the page's bindings. Setters raise PropertyChanged only on an actual
        /// change, and the checked getters combine their stored flag with the matching enabled
        /// flag.
        /// </summary>
        public sealed class ExportViewModel : INotifyPropertyChanged
        {
            /// <summary>
            /// Plain field with no change notification; it must be assigned before any load or
            /// commit.
            /// </summary>
            public UploadSession Settings;
            private bool basicsChecked;
            private bool basicsEnabled;
            private bool viewsChecked;
            private bool sheetsChecked;
            private bool sheetsSetsChecked;
            private bool deleteEnabled;
            private bool viewsEnabled;
            private bool sheetsEnabled;
            private List<string> allSheetSets;
            /// <summary>
            /// Null means no earlier upload was found. BasicsText reads its Value only when
            /// BasicsEnabled is true, and LoadSheetData enables that only when a value is present.
            /// </summary>
            private DateTime? lastUploadDate;
            private List<string> roomPhases;
            private List<string> designOptions;
            private int selectedRoomPhaseIndex;
            private int selectedDesignOptionIndex;
            /// <summary>
            /// Starts hidden; only LoadSheetData shows it, and only when the document has design
            /// options.
            /// </summary>
            private Visibility designOptionsEnabled = Visibility.Collapsed;

            private void NotifyPropertyChanged(string propertyName)
            {
                if (this.PropertyChanged == null)
                    return;
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public int SelectedRoomPhaseIndex
            {
                get
                {
                    return this.selectedRoomPhaseIndex;
                }
                set
                {
                    if (value == this.selectedRoomPhaseIndex)
                        return;
                    this.selectedRoomPhaseIndex = value;
                    this.NotifyPropertyChanged("SelectedRoomPhaseIndex");
                }
            }

            public List<string> RoomPhases
            {
                get
                {
                    return this.roomPhases;
                }
                set
                {
                    if (value == this.roomPhases)
                        return;
                    this.roomPhases = value;
                    this.NotifyPropertyChanged("RoomPhases");
                }
            }

            public Visibility DesignOptionsEnabled
            {
                get
                {
                    return this.designOptionsEnabled;
                }
                set
                {
                    // Unlike the other setters, this one notifies even when the value is
                    // unchanged.
                    this.designOptionsEnabled = value;
                    this.NotifyPropertyChanged("DesignOptionsEnabled");
                }
            }

            public int SelectedDesignOptionIndex
            {
                get
                {
                    return this.selectedDesignOptionIndex;
                }
                set
                {
                    if (value == this.selectedDesignOptionIndex)
                        return;
                    this.selectedDesignOptionIndex = value;
                    this.NotifyPropertyChanged("SelectedRoomPhaseIndex");
                }
            }

            public List<string> DesignOptions
            {
                get
                {
                    return this.designOptions;
                }
                set
                {
                    if (value == this.designOptions)
                        return;
                    this.designOptions = value;
                    this.NotifyPropertyChanged("DesignOptions");
                }
            }

            public string BasicsText
            {
                get
                {
                    string changedText;
                    if (!this.BasicsEnabled)
                    {
                        changedText = " (no previous upload found)";
                    }
                    else
                    {
                        // The stored upload time is converted to local time and shown as
                        // day/month/year with a 24-hour clock.
                        DateTime localDate = this.lastUploadDate.Value.ToLocalTime();
                        changedText = " (changed " + localDate.ToString("dd/MM/yyyy HH:mm");
                    }
                    return "Copy settings" + changedText;
                }
            }

            public bool BasicsChecked
            {
                get
                {
                    return this.basicsChecked;
                }
                set
                {
                    if (value == this.basicsChecked)
                        return;
                    this.basicsChecked = value;
                    this.NotifyPropertyChanged("BasicsChecked");
                }
            }

            public bool BasicsEnabled
            {
                get
                {
                    return this.basicsEnabled;
                }
                set
                {
                    if (value == this.basicsEnabled)
                        return;
                    this.basicsEnabled = value;
                    this.NotifyPropertyChanged("BasicsEnabled");
                    // BasicsText is derived from BasicsEnabled, so bindings to it are refreshed
                    // here too.
                    this.NotifyPropertyChanged("BasicsText");
                }
            }

            public bool ViewsChecked
            {
                get
                {
                    // A checked box reads as false while views are disabled. The setter still
                    // compares against the raw field, so the stored tick returns if views become
                    // enabled again.
                    if (!this.viewsChecked)
                        return false;
                    return this.ViewsEnabled;
                }
                set
                {
                    if (value == this.viewsChecked)
                        return;
                    this.viewsChecked = value;
                    this.NotifyPropertyChanged("ViewsChecked");
                }
            }

            public bool SheetsChecked
            {
                get
                {
                    if (!this.sheetsChecked)
                        return false;
                    return this.SheetsEnabled;
                }
                set
                {
                    if (value == this.sheetsChecked)
                        return;
                    this.sheetsChecked = value;
                    this.NotifyPropertyChanged("SheetsChecked");
                    // Unchecking sheets also clears the sheet-set choice; checking sheets leaves
                    // that choice as it was.
                    if (this.sheetsChecked)
                        return;
                    this.SheetsSetsChecked = this.sheetsChecked;
                }
            }

            public bool SheetsSetsChecked
            {
                get
                {
                    if (!this.sheetsSetsChecked)
                        return false;
                    return this.SheetsEnabled;
                }
                set
                {
                    if (value == this.sheetsSetsChecked)
                        return;
                    this.sheetsSetsChecked = value;
                    this.NotifyPropertyChanged("SheetsSetsChecked");
                    // DeleteEnabled depends on this flag, so its bindings are refreshed as well.
                    this.NotifyPropertyChanged("DeleteEnabled");
                }
            }

            public bool DeleteEnabled
            {
                get
                {
                    // Delete is offered only when list items are selected and the sheet-set option
                    // reads as checked, which in turn needs SheetsEnabled.
                    if (this.deleteEnabled)
                        return this.SheetsSetsChecked;
                    return false;
                }
                set
                {
                    if (value == this.deleteEnabled)
                        return;
                    this.deleteEnabled = value;
                    this.NotifyPropertyChanged("DeleteEnabled");
                }
            }

            public List<string> AllSheetSets
            {
                get
                {
                    return allSheetSets;
                }
                set
                {
                    if (value == allSheetSets)
                        return;
                    allSheetSets = value;
                    this.NotifyPropertyChanged(nameof(AllSheetSets));
                }
            }

            public bool ViewsEnabled
            {
                get
                {
                    return this.viewsEnabled;
                }
                set
                {
                    if (value == this.viewsEnabled)
                        return;
                    this.viewsEnabled = value;
                    this.NotifyPropertyChanged("ViewsEnabled");
                }
            }

            public bool SheetsEnabled
            {
                get
                {
                    return this.sheetsEnabled;
                }
                set
                {
                    if (value == this.sheetsEnabled)
                        return;
                    this.sheetsEnabled = value;
                    this.NotifyPropertyChanged("SheetsEnabled");
                }
            }

            public bool NextEnabled
            {
                get
                {
                    // Next is allowed when views or sheets are checked; with neither, it follows
                    // BasicsChecked. No notification is raised for this property, so the page's
                    // StateChanged carries changes to it.
                    if (!this.ViewsChecked && !this.SheetsChecked)
                        return this.BasicsChecked;
                    return true;
                }
            }

            internal void LoadAllSheetSets()
            {
                // A new list is built on each call, so the reference check in the setter always
                // raises a notification.
                this.AllSheetSets = RevitDocumentHelpers.GetViewSheetSets(this.Settings.GetDocument()).Select<ViewSheetSet, string>(a =>
                    ((Element)a).Name).ToList<string>();
            }

            public void LoadSheetData(object ob)
            {
                // These flags come straight from the session and gate the ViewsChecked,
                // SheetsChecked and SheetsSetsChecked getters.
                SheetsEnabled = Settings.IncludesWorksets;
                ViewsEnabled = Settings.IncludesLinks;
                var hasNoExports = false;

                ExceptionThrowingComparer dbConnection = Settings.BuildContext();
                try
                {
                    DrawingExportSettings remoteDrawingsSettings = dbConnection.GetDrawingExportSettings(this.Settings.ElementTotal, new int?(this.Settings.FamilyCount));
                    // Without a building model or a main upload there is no earlier upload, and
                    // the whole comparison block below is skipped.
                    this.lastUploadDate = remoteDrawingsSettings.BuildingModel == null || remoteDrawingsSettings.BuildingModel.MainUpload == null ? new DateTime?() : new DateTime?(remoteDrawingsSettings.BuildingModel.MainUpload.UploadedDate);
                    if (this.lastUploadDate.HasValue)
                    {
                        // The earlier upload exists but contains neither sheets nor views; the
                        // UI-thread step then forces BasicsChecked on.
                        hasNoExports = remoteDrawingsSettings.Sheets.Count == 0 && remoteDrawingsSettings.Views.Count == 0;
                        DateTime lastDateChanged = this.lastUploadDate.Value;
                        DateTime? maxDate;
                        // Each collection's newest upload time, or null when the collection is
                        // empty.
                        if (remoteDrawingsSettings.Sheets.Count <= 0)
                        {
                            maxDate = new DateTime?();
                        }
                        else
                        {
                            IEnumerable<ViewFragment> sheets = remoteDrawingsSettings.Sheets;
                            maxDate = new DateTime?(sheets.Max(on => on.UploadedDate));
                        }
                        DateTime? maxUploadDateFromSheets = maxDate;
                        DateTime? maxUploadDateFromViews;
                        if (remoteDrawingsSettings.Views.Count <= 0)
                        {
                            maxDate = new DateTime?();
                            maxUploadDateFromViews = maxDate;
                        }
                        else
                        {
                            IEnumerable<ViewFragment> views = remoteDrawingsSettings.Views;
                            maxUploadDateFromViews = new DateTime?(views.Max(on => on.UploadedDate));
                        }
                        // lastDateChanged becomes the latest of the main, sheet and view times.
                        // For example, main 10:00, sheets 11:00 and views 09:00 give 11:00.
                        if (maxUploadDateFromSheets.HasValue && maxUploadDateFromSheets.Value > lastDateChanged)
                            lastDateChanged = maxUploadDateFromSheets.Value;
                        if (maxUploadDateFromViews.HasValue && maxUploadDateFromViews.Value > lastDateChanged)
                            lastDateChanged = maxUploadDateFromViews.Value;
                        // A box is pre-checked only if its part holds the newest upload time. In
                        // the example, sheets (11:00 >= 11:00) are checked and views (09:00) are
                        // not. The Count test runs first, so Value is never read on an empty
                        // collection.
                        this.SheetsChecked = remoteDrawingsSettings.Sheets.Count > 0 && maxUploadDateFromSheets.Value >= lastDateChanged && Settings.IncludesWorksets;
                        this.ViewsChecked = remoteDrawingsSettings.Views.Count > 0 && maxUploadDateFromViews.Value >= lastDateChanged && Settings.IncludesLinks;
                    }
                }
                catch
                {
                }
                ((Dispatcher)ob).Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    // Runs synchronously on the UI thread, where the Revit document is read.
                    this.LoadAllSheetSets();
                    string editingTeam = this.Settings.GetDocument().ProjectInformation.UniqueId.ToString();
                    // Copying settings is enabled only when the session's FileName equals the
                    // project information UniqueId and an earlier upload date exists.
                    this.BasicsEnabled = this.Settings.FileName == editingTeam && this.lastUploadDate.HasValue;
                    // OR-ing in the current value means a checked box is never cleared here. It is
                    // forced on when copying is unavailable or the earlier upload had no sheets or
                    // views.
                    this.BasicsChecked = this.BasicsChecked || !this.BasicsEnabled || hasNoExports;

                    // The two placeholders hold indices 0 and 1, so real phases start at index 2,
                    // which is the boundary CommitSelection tests for.
                    List<string> phaseNames = new List<string>()
                    {
                        "<Architectural view>",
                        "<Vertical slice>"
                    };
                    foreach (Phase allElement in new FilteredElementCollector(this.Settings.GetDocument()).WherePasses(new ElementClassFilter(typeof(Phase))).OfType<Phase>())
                        phaseNames.Add(((Element)allElement).Name);
                    this.RoomPhases = phaseNames;
                    // The default is the second placeholder. CommitSelection then leaves
                    // ShouldExport as it was and sets Owner to null.
                    this.SelectedRoomPhaseIndex = 1;
                    {
                        // A single placeholder at index 0, so design options start at index 1,
                        // matching CommitSelection's test for Region.
                        List<string> designOptionNames = new List<string>()
                        {
                            "<Architectural view>"
                        };
                        foreach (DesignOption allElement in new FilteredElementCollector(this.Settings.GetDocument()).WherePasses(new ElementClassFilter(typeof(DesignOption))).OfType<DesignOption>())
                            designOptionNames.Add(((Element)allElement).Name);
                        // With no design options in the document, the list and visibility are left
                        // at their previous values.
                        if (designOptionNames.Count > 1)
                        {
                            this.DesignOptions = designOptionNames;
                            this.DesignOptionsEnabled = Visibility.Visible;
                        }
                        this.NotifyPropertyChanged("DesignOptionsValue");
                    }
                }), new object[0]);
            }

        }

    }
}
