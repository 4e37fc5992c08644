/*
 * Implements a WPF wizard page that maps each Revit level used by the uploaded views to an entry
 * of a target level list, with a default drawing and a user type per level. StartLoading queues
 * MappingViewModel.LoadLevels on a thread-pool thread; LoadLevels fetches the level mapping
 * through the session's context, then switches to the dispatcher thread to read the Revit
 * document, build one LevelRow per generating level and match each row to a target by elevation.
 * The combo-box handlers keep rows that share a target level in step over their drawing lists and
 * selections. ApplyLevelMapping turns the rows into LevelRecord entries on the session and raises
 * Applied. All of this reads and writes the one UploadSession held in the view model's Options, so
 * it must be set before the page is loaded, skipped or applied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using PluginCore.RPC;

namespace BoxUpload
{
    public sealed partial class LevelMappingView : UserControl, IWizardPage
    {
        #region Fields

        /// <summary>
        /// Backing delegate for the action-requested handlers. AddActionRequestedHandler and
        /// RemoveActionRequestedHandler swap it without locks, and OnActionRequested invokes it.
        /// </summary>
        private RoutedEventHandler actionRequested;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates the view model and stores it as the DataContext, so GetViewModel works from here
        /// on. Subscribing to its state changes lets a change of NextEnabled surface as this
        /// control's StateChanged. Options stays null until the host sets it.
        /// </summary>
        public LevelMappingView()
        {
            this.InitializeComponent();
            this.SetViewModel(new MappingViewModel());
            this.GetViewModel().AddStateChangedHandler(new EventHandler(this.OnViewModelStateChanged));
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Re-raised from the view model's state-changed notice, which is posted after NextEnabled
        /// changes value. It arrives with a null sender and null args.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Raised by ApplyLevelMapping only after every row has become a LevelRecord. With no
        /// subscriber, ApplyLevelMapping does nothing at all, not even clearing the old records.
        /// </summary>
        public event ProgressCallback Applied;

        #endregion Events

        #region Properties

        /// <summary>
        /// Write-only pass-through to the view model. SkipPage, StartLoading, ApplyLevelMapping and
        /// the selection handlers all dereference it.
        /// </summary>
        public UploadSession Options { set { this.GetViewModel().Options = value; } }

        public string Title => StringResolver.Decode(344078491);

        /// <summary>
        /// Evaluated on every read, so each read walks the session's changes and queries the Revit
        /// document again.
        /// </summary>
        public bool SkipPage => ShouldSkipPage();

        public bool NextEnabled => this.GetViewModel().NextEnabled;

        #endregion Properties

        #region Methods

        public UploadSession GetOptions()
        {
            return this.GetViewModel().Options;
        }

        /// <summary>
        /// Skips the page when the session's IsEnabled is true or IsActive is false. Otherwise it
        /// skips only when no view reached through the changes has a generating level. Views come
        /// from non-deleted changes directly, and from non-deleted pending changes through their
        /// parent viewport's ViewId. For example, one changed floor plan on a level means a view is
        /// collected, so the page is shown.
        /// </summary>
        private bool ShouldSkipPage()
        {
            if (GetViewModel().Options.IsEnabled || !GetViewModel().Options.IsActive)
            {
                return true;
            }
            var viewsWithLevels = new List<Autodesk.Revit.DB.View>();
            // The `as` casts turn elements that are not views, and ids that resolve to nothing,
            // into a null view. Those are never collected.
            Action<ElementId> collectView = viewId =>
            {
                var view = GetOptions().GetDocument().GetElement(viewId) as Autodesk.Revit.DB.View;
                var genLevel = view == null ? null : view.GenLevel;
                if (genLevel != null)
                {
                    viewsWithLevels.Add(view);
                }
            };
            foreach (var change in GetViewModel().Options.Changes.Where(where => where.Kind != UploadSession.ChangeRecord.ChangeKind.Delete))
            {
                collectView(new ElementId(change.ElementId));
            }
            foreach (var target in GetViewModel().Options.PendingChanges.Where(where => where.Kind != UploadSession.ChangeRecord.ChangeKind.Delete))
            {
                // Only a positive parent id is looked up as a viewport. A pending change with no
                // parent, or a zero or negative one, adds nothing.
                if (target.ParentId.HasValue && target.ParentId.Value > 0)
                {
                    var viewPort = GetOptions().GetDocument().GetElement(new ElementId(target.ParentId.Value)) as Viewport;
                    collectView(viewPort?.ViewId);
                }
            }

            return !viewsWithLevels.Any();
        }

        /// <summary>
        /// Copies IsPublic into IsRevitFM before the load starts, so the FM-only branches of the
        /// selection handlers follow the session. The control's Dispatcher is passed as the
        /// work-item state, and LoadLevels casts it back to run its document and row work on that
        /// dispatcher's thread.
        /// </summary>
        public void StartLoading()
        {
            this.GetViewModel().IsRevitFM = this.GetOptions().IsPublic;
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().LoadLevels), this.Dispatcher);
        }

        /// <summary>
        /// Activating the page through the wizard interface applies the current rows, which raises
        /// Applied if anyone subscribed. Deactivating it starts a fresh background load.
        /// </summary>
        void IWizardPage.Activate()
        {
            ApplyLevelMapping();
        }

        void IWizardPage.Deactivate()
        {
            StartLoading();
        }

        /// <summary>
        /// A hard cast, so a DataContext of any other type throws InvalidCastException and a
        /// cleared one returns null.
        /// </summary>
        public MappingViewModel GetViewModel()
        {
            return (MappingViewModel)this.DataContext;
        }

        public void SetViewModel(MappingViewModel value)
        {
            this.DataContext = value;
        }

        /// <summary>
        /// Lock-free add. It reads the current delegate, builds the combined one and installs it
        /// only if the field still holds what was read. Otherwise it retries with the newer value,
        /// so two concurrent adds cannot overwrite each other. Delegates are immutable, so the
        /// retry never sees a half-built list.
        /// </summary>
        public void AddActionRequestedHandler(RoutedEventHandler value)
        {
            RoutedEventHandler current = this.actionRequested;
            RoutedEventHandler previous;
            do
            {
                previous = current;
                RoutedEventHandler combined = (RoutedEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref this.actionRequested, combined, previous);
            } while (current != previous);
        }

        /// <summary>
        /// Same compare-and-swap loop as the add. Delegate.Remove drops the last matching
        /// occurrence, and removing a handler that is absent leaves the field as it was.
        /// </summary>
        public void RemoveActionRequestedHandler(RoutedEventHandler value)
        {
            RoutedEventHandler current = this.actionRequested;
            RoutedEventHandler previous;
            do
            {
                previous = current;
                RoutedEventHandler remaining = (RoutedEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref this.actionRequested, remaining, previous);
            } while (current != previous);
        }

        /// <summary>
        /// Forwards the sender and args unchanged. OnStateChanged in the view model passes null for
        /// both.
        /// </summary>
        private void OnViewModelStateChanged(object sender, EventArgs e)
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes every registered action handler with the routed event's own sender and args, and
        /// does nothing when none are registered.
        /// </summary>
        private void OnActionRequested(object sender, RoutedEventArgs e)
        {
            if (this.actionRequested != null)
            {
                this.actionRequested(sender, e);
            }
        }

        /// <summary>
        /// The Next button runs the same conversion as activating the page through the wizard
        /// interface.
        /// </summary>
        private void OnNextClick(object sender, RoutedEventArgs e)
        {
            ApplyLevelMapping();
        }

        /// <summary>
        /// Unlike ShouldSkipPage, this only looks at changes when ShouldSync is set and at pending
        /// changes when ShouldValidate is set. Pending changes are not filtered by kind here. The
        /// scan does not stop at the first match: it returns true if any collected view has a
        /// generating level.
        /// </summary>
        public bool HasViewsWithLevels()
        {
            bool result = false;
            var viewCheck = new List<Autodesk.Revit.DB.View>();
            if (GetOptions().ShouldSync)
            {
                foreach (var item in GetOptions().Changes.Where(where => where.Kind != UploadSession.ChangeRecord.ChangeKind.Delete))
                {
                    viewCheck.Add(GetOptions().GetDocument().GetElement(new ElementId(item.ElementId)) as Autodesk.Revit.DB.View);
                }
            }
            if (GetOptions().ShouldValidate)
            {
                foreach (var target in GetOptions().PendingChanges)
                {
                    if (target.ParentId.HasValue && target.ParentId.Value > 0)
                    {
                        var viewPort = GetOptions().GetDocument().GetElement(new ElementId(target.ParentId.Value)) as Viewport;
                        viewCheck.Add(GetOptions().GetDocument().GetElement(viewPort.ViewId) as Autodesk.Revit.DB.View);
                    }
                }
            }
            foreach (var item in viewCheck)
            {
                if (item.GenLevel != null)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds one LevelRecord per row, in list order. LevelGroup is the chosen drawing's id, or
        /// empty when no drawing is chosen. Elevation and LevelName come from the chosen target
        /// option and are null when the index is -1. LevelCode is the trimmed free text. For
        /// example, a row on an option with ExternalId "L3" gets LevelName "L3". A row on an option
        /// with a null ExternalId and whitespace-only text stops the loop.
        /// </summary>
        public void ApplyLevelMapping()
        {
            if (Applied != null)
            {
                // Cleared first, so applying twice does not leave duplicate records.
                GetViewModel().Options.LevelRecords.Clear();
                foreach (var level in GetViewModel().List)
                {
                    var mapping = new UploadSession.LevelRecord();
                    mapping.ElementId = level.LevelId;
                    mapping.LevelGroup = level.DefaultDrawingIndex < 0 ? string.Empty : level.DefaultDrawingList[level.DefaultDrawingIndex].DrawingId;
                    mapping.UserType = level.LevelUserType;
                    mapping.Elevation = level.CalbedexLevelIndex < 0 ? (double?)null : level.CalbedexLevelList[level.CalbedexLevelIndex].GetElevation();
                    mapping.LevelName = level.CalbedexLevelIndex >= 0 ? level.CalbedexLevelList[level.CalbedexLevelIndex].ExternalId : null;
                    mapping.LevelCode = level.NewLevelText.Trim();

                    // LevelName is null when no option is chosen or when the chosen option has a
                    // null ExternalId, which is the case for the placeholder LoadLevels appends.
                    // After the message, records added for earlier rows stay in the session and
                    // Applied is not raised.
                    if (mapping.LevelName == null && string.IsNullOrWhiteSpace(mapping.LevelCode))
                    {
                        MessageBox.Show(StringResolver.Decode(344078479));

                        return;
                    }
                    GetViewModel().Options.LevelRecords.Add(mapping);
                }
                Applied();
            }
        }

        /// <summary>
        /// Handles several combo boxes in a row and tells them apart by the combo's Name. The row
        /// comes from the combo's DataContext. One branch handles the target-level combo, one the
        /// default-drawing combo, and one the user-type combo, which is acted on only when
        /// IsRevitFM is set.
        /// </summary>
        private void OnLevelSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var parentLevel = ((ComboBox)sender).DataContext as MappingViewModel.LevelRow;
            var comboBox = (ComboBox)sender;
            int newIndex = comboBox.SelectedIndex;
            if (comboBox.Name == StringResolver.Decode(344078508))
            {
                // Acts only on a real change to a non-cleared selection. Re-selecting the same
                // entry skips straight to the text update below.
                if (parentLevel.CalbedexLevelIndex != newIndex && newIndex >= 0)
                {
                    var newLevel = parentLevel.CalbedexLevelList[newIndex];
                    // Read before CalbedexLevelIndex is reassigned further down, so the row's
                    // index still points at the option being left.
                    var oldLevel = parentLevel.CalbedexLevelList[parentLevel.CalbedexLevelIndex];
                    // The user type follows the newly chosen option. The notice is raised by hand
                    // because the LevelUserType setter raises none.
                    parentLevel.LevelUserType = newLevel.LevelUserType;
                    parentLevel.NotifyChanged(StringResolver.Decode(344078534));
                    // Two lists are built. One is for rows now on the new option, including this
                    // one; the other is for rows still on the old option. Both start with the same
                    // placeholder item, whose DrawingId is empty, so index 0 is always the
                    // no-drawing entry.
                    var newDrawingList = new List<DrawingItem>();
                    var originalDrawingList = new List<DrawingItem>();
                    if (newLevel != null)
                    {
                        var defaultDrawing = new DrawingItem() { DrawingId = string.Empty, DefaultDrawingName = StringResolver.Decode(344078437) };
                        newDrawingList.Add(defaultDrawing);
                        originalDrawingList.Add(defaultDrawing);
                        // The option's own drawing is added only if it has both an id and a name
                        // and no level's view-drawing bucket already holds that id, so a drawing
                        // never appears twice.
                        if (!string.IsNullOrEmpty(newLevel.GetDrawing()?.DrawingId))
                        {
                            if (!string.IsNullOrEmpty(newLevel.GetDrawing()?.DefaultDrawingName) && !GetViewModel().DefaultDrawingList.Values.Any(drawings => drawings.Any(item => item.DrawingId == newLevel.GetDrawing()?.DrawingId)))
                            {
                                newDrawingList.Add(newLevel.GetDrawing());
                            }
                        }
                        if (!string.IsNullOrEmpty(oldLevel.GetDrawing()?.DrawingId))
                        {
                            if (!string.IsNullOrEmpty(oldLevel.GetDrawing()?.DefaultDrawingName) && !GetViewModel().DefaultDrawingList.Values.Any(drawings => drawings.Any(item => item.DrawingId == oldLevel.GetDrawing()?.DrawingId)))
                            {
                                originalDrawingList.Add(oldLevel.GetDrawing());
                            }
                        }
                        // Row-to-option matches below use reference equality on LevelOption. This
                        // works because LoadLevels fills every row's CalbedexLevelList with the
                        // same shared instances, while each row's no-level placeholder is its own
                        // object and never matches another row's. During this scan this row's
                        // index still holds the old value, so the parent row is excluded
                        // explicitly.
                        newDrawingList.AddRange(GetViewModel().DefaultDrawingList[parentLevel.LevelId]);
                        foreach (var levelEntry in GetViewModel().List)
                        {
                            if (newLevel == levelEntry.CalbedexLevelList[levelEntry.CalbedexLevelIndex] && levelEntry != parentLevel)
                            {
                                newDrawingList.AddRange(GetViewModel().DefaultDrawingList[levelEntry.LevelId]);
                            }
                            else if (oldLevel == levelEntry.CalbedexLevelList[levelEntry.CalbedexLevelIndex] && levelEntry != parentLevel)
                            {
                                originalDrawingList.AddRange(GetViewModel().DefaultDrawingList[levelEntry.LevelId]);
                            }
                        }
                    }
                    // The new index is committed only after the sibling scan, which relied on the
                    // old one.
                    parentLevel.CalbedexLevelIndex = newIndex;
                    // Whenever newLevel is not null, the new list holds at least the placeholder,
                    // so this branch runs in that case.
                    if (newDrawingList.Count > 0)
                    {
                        parentLevel.DefaultDrawingIndex = -1;
                        parentLevel.DefaultDrawingList = newDrawingList;
                        foreach (var levelEntry in GetViewModel().List)
                        {
                            if (newLevel == levelEntry.CalbedexLevelList[levelEntry.CalbedexLevelIndex] && levelEntry != parentLevel)
                            {
                                // Rows on the new option share this very list instance. Their
                                // index is kept while it is still in range, and otherwise falls to
                                // 0.
                                levelEntry.DefaultDrawingList = newDrawingList;
                                if (levelEntry.DefaultDrawingIndex == -1 || levelEntry.DefaultDrawingIndex >= levelEntry.DefaultDrawingList.Count)
                                {
                                    levelEntry.DefaultDrawingIndex = 0;
                                }
                            }
                            else if (oldLevel == levelEntry.CalbedexLevelList[levelEntry.CalbedexLevelIndex] && levelEntry != parentLevel)
                            {
                                // A row left on the old option keeps its selection by id rather
                                // than by position. For example, a selected drawing at index 3
                                // that sits at index 2 in the rebuilt list becomes index 2. If it
                                // is gone, FindIndex gives -1 and the index falls back to 0.
                                string selectedDrawingId = levelEntry.DefaultDrawingIndex >= 0 && levelEntry.DefaultDrawingIndex < levelEntry.DefaultDrawingList.Count ? levelEntry.DefaultDrawingList[levelEntry.DefaultDrawingIndex].DrawingId : string.Empty;
                                levelEntry.DefaultDrawingList = originalDrawingList;
                                levelEntry.DefaultDrawingIndex = originalDrawingList.FindIndex(item => item.DrawingId == selectedDrawingId);
                                if (levelEntry.DefaultDrawingIndex == -1 || levelEntry.DefaultDrawingIndex >= levelEntry.DefaultDrawingList.Count)
                                {
                                    levelEntry.DefaultDrawingIndex = 0;
                                }
                            }
                        }
                    }
                    // The list change is announced before the index is moved, so a binding sees
                    // the new items before the new selection.
                    parentLevel.NotifyChanged(StringResolver.Decode(344078416));
                    // Selects the new option's own drawing when it is in the list. Otherwise the
                    // row falls back to the placeholder at index 0.
                    int drawingIndex = parentLevel.DefaultDrawingList.FindIndex(item => item.DrawingId == newLevel.GetDrawing()?.DrawingId);
                    if (drawingIndex >= 0)
                    {
                        parentLevel.DefaultDrawingIndex = drawingIndex;
                    }
                    else
                    {
                        parentLevel.DefaultDrawingIndex = 0;
                    }
                    parentLevel.NotifyChanged(StringResolver.Decode(344078415));
                }
                // A cleared selection (-1) is pinned to 0 and CalbedexLevelText is left
                // unchanged.
                if (parentLevel.CalbedexLevelIndex >= 0)
                {
                    // CalbedexLevelText notifies only when the text actually differs.
                    parentLevel.CalbedexLevelText = parentLevel.CalbedexLevelList[parentLevel.CalbedexLevelIndex].Name;
                }
                else
                {
                    parentLevel.CalbedexLevelIndex = 0;
                }
                parentLevel.NotifyChanged(StringResolver.Decode(344078586));
                parentLevel.NotifyChanged(StringResolver.Decode(344078572));
            }
            // Copies a drawing choice to every other row with the same target index. The copy is
            // skipped when either row's selected option has the name LoadLevels gives its per-row
            // placeholder: placeholders share an index across rows but are different options. For
            // rows on one shared option, LoadLevels builds the drawing lists in the same order, so
            // one index means one drawing.
            if (comboBox.Name == StringResolver.Decode(344065807))
            {
                parentLevel.DefaultDrawingIndex = comboBox.SelectedIndex;
                foreach (var levelEntry in GetViewModel().List)
                {
                    if (levelEntry.CalbedexLevelIndex == parentLevel.CalbedexLevelIndex && levelEntry != parentLevel && parentLevel.CalbedexLevelList[parentLevel.CalbedexLevelIndex].Name != StringResolver.Decode(344078363) && levelEntry.CalbedexLevelList[levelEntry.CalbedexLevelIndex].Name != StringResolver.Decode(344078363))
                    {
                        levelEntry.DefaultDrawingIndex = comboBox.SelectedIndex;
                    }
                }
            }
            // LevelUserTypes omits the lowest enum value, so combo index i maps to enum value i+1.
            // For example, index 0 maps to the second value, and a cleared selection (-1) maps to
            // value 0.
            if (GetViewModel().IsRevitFM && comboBox.Name == StringResolver.Decode(344065831))
            {
                parentLevel.LevelUserType = (LevelUserTypeEnum)(comboBox.SelectedIndex + 1);
            }
        }

        /// <summary>
        /// The FM variant of the handler. It writes only this row's fields and raises no notices. A
        /// cleared floor selection stores -1 rather than null in the nullable index.
        /// </summary>
        private void OnFmFloorSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var parentLevel = ((ComboBox)sender).DataContext as MappingViewModel.LevelRow;
            var comboBox = (ComboBox)sender;
            int newIndex = comboBox.SelectedIndex;
            if (comboBox.Name == StringResolver.Decode(344065882))
            {
                parentLevel.CalbedexFmFloorIndex = newIndex;
            }
            if (GetViewModel().IsRevitFM && comboBox.Name == StringResolver.Decode(344065807))
            {
                parentLevel.DefaultDrawingIndex = comboBox.SelectedIndex;
            }
            if (GetViewModel().IsRevitFM && comboBox.Name == StringResolver.Decode(344065831))
            {
                parentLevel.LevelUserType = (LevelUserTypeEnum)(comboBox.SelectedIndex + 1);
            }
        }

        /// <summary>
        /// Inclusive band check. For example, value1 10.0 with maxDifference 0.1 accepts any value2
        /// from 9.9 through 10.1, so 10.05 passes. A NaN in any argument makes both comparisons
        /// false, so the method returns false.
        /// </summary>
        public static bool IsWithinTolerance(double value1, double value2, double maxDifference)
        {
            double xFailIfLessThanThis = value1 - maxDifference;
            double xFailIfMoreThanThis = value1 + maxDifference;
            if (value2 >= xFailIfLessThanThis && value2 <= xFailIfMoreThanThis)
            {
                return true;
            }
            return false;
        }

        #endregion Methods

        #region viewmodel

        /// <summary>
        /// The page's DataContext. It holds the session, the rows and a drawing bucket per level.
        /// NextEnabled is false while LoadLevels runs and true again once the rows are published.
        /// </summary>
        public sealed class MappingViewModel : INotifyPropertyChanged
        {
            #region Fields

            private NotifyingCollection<LevelRow> _list;
            private bool _nextEnabled;
            private bool _isRevitFM;
            private UploadSession _options;
            private bool _validLevelMapping;
            /// <summary>
            /// Keyed by Revit level integer id, converted to double, plus a -1 key that LoadLevels
            /// seeds with a list holding only the placeholder.
            /// </summary>
            private Dictionary<double, List<DrawingItem>> _defaultDrawingList;
            private EventHandler stateChanged;
            /// <summary>
            /// Captures the SynchronizationContext current when the view model is constructed,
            /// which for the instance made in LevelMappingView's constructor is the thread creating
            /// the control. Posting through it lets state changes reach that thread even when
            /// NextEnabled is set from the pool thread.
            /// </summary>
            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

            #endregion Fields

            #region Constructors

            public MappingViewModel()
            {
            }

            #endregion Constructors

            #region Events

            public event PropertyChangedEventHandler PropertyChanged;

            #endregion Events

            #region Properties

            public UploadSession Options { get { return this._options; } set { this._options = value; } }

            public bool validLevelMapping { get { return this._validLevelMapping; } set { this._validLevelMapping = value; } }

            /// <summary>
            /// Raises its notice on every set, even when the value does not change.
            /// </summary>
            public bool IsRevitFM { get { return this._isRevitFM; } set { this._isRevitFM = value; RaisePropertyChanged(StringResolver.Decode(344076778)); } }

            /// <summary>
            /// Notifies only on an actual change. The property notice is raised on the caller's
            /// thread, which during LoadLevels is the pool thread. The state-changed notice is
            /// posted asynchronously to the captured context.
            /// </summary>
            public bool NextEnabled
            {
                get { return this._nextEnabled; }

                set
                {
                    if (this._nextEnabled == value) return;
                    this._nextEnabled = value;
                    RaisePropertyChanged(StringResolver.Decode(344074885));
                    this.asyncOperation.Post(new SendOrPostCallback(this.OnStateChanged), null);
                }
            }

            /// <summary>
            /// Enum.GetValues returns the values sorted by value, and GetRange(1, …) drops the
            /// first one. This one-place offset is why the handlers add 1 to SelectedIndex.
            /// </summary>
            public List<LevelUserTypeEnum> LevelUserTypes { get { var allValues = Enum.GetValues(typeof(LevelUserTypeEnum)).Cast<LevelUserTypeEnum>().ToList(); return allValues.GetRange(1, allValues.Count - 1); } }

            /// <summary>
            /// Raises its notice on every set, so assigning a new collection always refreshes the
            /// bound grid.
            /// </summary>
            public NotifyingCollection<LevelRow> List { get { return this._list; } set { this._list = value; RaisePropertyChanged(StringResolver.Decode(344075006)); } }

            public Dictionary<double, List<DrawingItem>> DefaultDrawingList { get { return this._defaultDrawingList; } set { this._defaultDrawingList = value; } }

            #endregion Properties

            #region Methods

            private void RaisePropertyChanged(string propName)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
                }
            }

            /// <summary>
            /// Same compare-and-swap pattern as the page's action handlers. Concurrent adds are
            /// retried until one of them installs its combined delegate.
            /// </summary>
            public void AddStateChangedHandler(EventHandler value)
            {
                EventHandler current = this.stateChanged;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.stateChanged, combined, previous);
                } while ((object)current != (object)previous);
            }

            /// <summary>
            /// Lock-free removal. The loop repeats until the field is swapped from exactly the
            /// value it read.
            /// </summary>
            public void RemoveStateChangedHandler(EventHandler value)
            {
                EventHandler current = this.stateChanged;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.stateChanged, remaining, previous);
                } while (current != previous);
            }

            /// <summary>
            /// Runs on a thread-pool thread with the Dispatcher as state. It disables Next, fetches
            /// the level mapping with the session's ElementTotal and FamilyCount, builds the target
            /// options, then does all Revit document and row work inside a synchronous
            /// Dispatcher.Invoke. Next is re-enabled only after that call returns.
            /// </summary>
            internal void LoadLevels(object state)
            {
                this.NextEnabled = false;
                // Starts empty, so a null or empty Levels list yields no target options.
                ViewLevel[] mappings = new ViewLevel[0];
                var defaultDrawings = new Dictionary<double, string>();
                LevelMapping levelInfo = this.Options.BuildContext().GetLevelMapping(this.Options.ElementTotal, this.Options.FamilyCount);
                if (levelInfo.Levels != null)
                {
                    if (levelInfo.Levels.Count > 0)
                    {
                        mappings = levelInfo.Levels.ToArray();
                    }
                }

                foreach (var defaultDrawing in levelInfo.ElevationMappings)
                {
                    // Indexer assignment rather than Add, so two drawings at the same elevation
                    // leave the later ExternalID instead of throwing.
                    defaultDrawings[defaultDrawing.Elevation] = defaultDrawing.ExternalID;
                }
                // Drops levels without an elevation or with NaN, so every option below has a
                // usable Elevation.Value.
                mappings = mappings.Where(value => value.Elevation.HasValue && !double.IsNaN(value.Elevation.Value)).ToArray();
                var levelMap = new List<LevelRow.LevelOption>();
                var default_drawing = new DrawingItem() { DrawingId = string.Empty, DefaultDrawingName = StringResolver.Decode(344078437) };
                this.DefaultDrawingList = new Dictionary<double, List<DrawingItem>>();
                this.DefaultDrawingList[-1] = new List<DrawingItem>() { default_drawing };
                var revitLevelTypes = new List<LevelRow.LevelOption>();
                // FM floor options exist only for public sessions. Otherwise every row shares one
                // empty list.
                if (this.Options.IsPublic)
                {
                    revitLevelTypes = this.Options.BuildPathTemplate().GetStringList().Select(type => new LevelRow.LevelOption() { Name = type }).ToList();
                }
                foreach (var level in mappings)
                {
                    var mapToLevel = new LevelRow.LevelOption() { ExternalId = level.ExternalID, };
                    // The elevation is formatted with the invariant culture, so the displayed
                    // decimal separator does not depend on the user's locale. Options keep the
                    // order of mappings, so an index into mappings is also an index into each
                    // row's CalbedexLevelList.
                    mapToLevel.Name = level.Name + StringResolver.Decode(344078840) + level.Elevation.Value.ToString(StringResolver.Decode(344078823), CultureInfo.InvariantCulture) + StringResolver.Decode(344078828);
                    mapToLevel.LevelUserType = level.UserType;
                    mapToLevel.SetElevation(level.Elevation);
                    mapToLevel.SetDrawing(new DrawingItem() { DrawingId = level.DefaultDrawingExternalID, DefaultDrawingName = level.DefaultDrawingName });
                    levelMap.Add(mapToLevel);
                }
                // Used as the salt argument when RevitDocumentHelpers.HashWithSalt derives drawing
                // ids from element UniqueIds.
                byte[] projectIdBytes = Encoding.UTF8.GetBytes(this.Options.DisplayName);
                var rowsByLevelId = new Dictionary<int, LevelRow>();
                ((Dispatcher)state).Invoke(new System.Windows.Forms.MethodInvoker(delegate ()
                {
                    // Everything in this delegate runs on the dispatcher's thread, and the pool
                    // thread waits because Invoke is synchronous.
                    var views = new List<Autodesk.Revit.DB.View>();
                    if (Options.ShouldSync)
                    {
                        foreach (var item in Options.Changes.Where(where => where.Kind != UploadSession.ChangeRecord.ChangeKind.Delete))
                        {
                            views.Add(Options.GetDocument().GetElement(new ElementId(item.ElementId)) as Autodesk.Revit.DB.View);
                        }
                    }
                    if (Options.ShouldValidate)
                    {
                        foreach (var target in Options.PendingChanges)
                        {
                            if (!target.ParentId.HasValue)
                                continue;
                            if (target.ParentId.Value > 0)
                            {
                                var viewPort = Options.GetDocument().GetElement(new ElementId(target.ParentId.Value)) as Viewport;
                                views.Add(Options.GetDocument().GetElement(viewPort.ViewId) as Autodesk.Revit.DB.View);
                            }
                        }
                    }
                    // One row per distinct generating level, keyed by its integer id, so many
                    // views on the same level share a single row.
                    foreach (var view in views)
                    {
                        if (view.GenLevel == null)
                            continue;
                        LevelRow genLevelEntry;
                        if (!rowsByLevelId.TryGetValue(view.GenLevel.Id.IntegerValue, out genLevelEntry))
                        {
                            // A new row starts unmapped, with both indexes at -1. Its elevation is
                            // LengthConversion.FeetToMeters of the level's ProjectElevation plus
                            // Options.ApiClient.Y, the same quantity the matching passes below
                            // compare with target elevations.
                            genLevelEntry = new LevelRow()
                            {
                                LevelId = view.GenLevel.Id.IntegerValue,
                                CalbedexLevelIndex = -1,
                                CalbedexLevelList = new List<LevelRow.LevelOption>(),
                                CalbedexFmFloorList = revitLevelTypes,
                                DefaultDrawingIndex = -1,
                                DefaultDrawingList = new List<DrawingItem>(),
                                Elevation = LengthConversion.FeetToMeters(view.GenLevel.ProjectElevation) + Options.ApiClient.Y,
                                LevelName = view.GenLevel.Name,
                                NewLevelText = view.GenLevel.Name
                            };
                            // Adds the shared LevelOption instances, not copies. The reference
                            // comparisons in the matching pass and in OnLevelSelectionChanged
                            // depend on this.
                            genLevelEntry.CalbedexLevelList.AddRange(levelMap);
                            genLevelEntry.RevitLevel = genLevelEntry.LevelName + StringResolver.Decode(344078840) + genLevelEntry.Elevation.ToString(StringResolver.Decode(344078823), CultureInfo.InvariantCulture) + StringResolver.Decode(344078828);
                            rowsByLevelId.Add(genLevelEntry.LevelId, genLevelEntry);
                            // Creates an empty drawing bucket for the level if it has none yet.
                            if (!DefaultDrawingList.ContainsKey(view.GenLevel.Id.IntegerValue))
                                DefaultDrawingList[view.GenLevel.Id.IntegerValue] = new List<DrawingItem>();
                        }
                    }
                    // Each non-deleted change whose view sits on a level adds one drawing, named
                    // after the view, to that level's bucket. Ids are de-duplicated, and levels
                    // without a bucket are skipped.
                    foreach (var item in Options.Changes.Where(where => where.Kind != UploadSession.ChangeRecord.ChangeKind.Delete))
                    {
                        var view = Options.GetDocument().GetElement(new ElementId(item.ElementId)) as Autodesk.Revit.DB.View;
                        if (view.GenLevel != null)
                        {
                            string viewDrawingId = RevitDocumentHelpers.HashWithSalt(view.UniqueId, projectIdBytes);
                            if (DefaultDrawingList.ContainsKey(view.GenLevel.Id.IntegerValue) && !DefaultDrawingList[view.GenLevel.Id.IntegerValue].Any(drawing => drawing.DrawingId == viewDrawingId))
                            {
                                DefaultDrawingList[view.GenLevel.Id.IntegerValue].Add(new DrawingItem() { DrawingId = viewDrawingId, DefaultDrawingName = view.Name });
                            }
                        }
                    }
                    // The level comes from the parent viewport's view, but the drawing id hashes
                    // the UniqueId of the change's own element, and the drawing is labelled with
                    // the change's Description.
                    foreach (var item in Options.PendingChanges.Where(where => where.Kind != UploadSession.ChangeRecord.ChangeKind.Delete))
                    {
                        if (item.ParentId.HasValue && item.ParentId.Value > 0)
                        {
                            var viewPort = Options.GetDocument().GetElement(new ElementId(item.ParentId.Value)) as Viewport;
                            var view = Options.GetDocument().GetElement(viewPort.ViewId) as Autodesk.Revit.DB.View;
                            if (view.GenLevel != null)
                            {
                                string modelDrawingId = RevitDocumentHelpers.HashWithSalt((Options.GetDocument().GetElement(new ElementId(item.ElementId)) as Autodesk.Revit.DB.View).UniqueId, projectIdBytes);
                                if (DefaultDrawingList.ContainsKey(view.GenLevel.Id.IntegerValue) && !DefaultDrawingList[view.GenLevel.Id.IntegerValue].Any(drawing => drawing.DrawingId == modelDrawingId))
                                {
                                    DefaultDrawingList[view.GenLevel.Id.IntegerValue].Add(new DrawingItem() { DrawingId = modelDrawingId, DefaultDrawingName = item.Description });
                                }
                            }
                        }
                    }
                    foreach (var mapEntry in rowsByLevelId)
                    {
                        mapEntry.Value.DefaultDrawingList = DefaultDrawingList[mapEntry.Value.LevelId];
                    }
                    #region automatic level mapping
                    // First pass: finds the drawing whose elevation is nearest to the row,
                    // strictly within 0.01. For example, a row at 3.000 with drawings at 3.005 and
                    // 3.008 matches the first one, at 0.005. Its ExternalID is then used in the
                    // second pass. Ties keep the earlier entry because the comparison is strict.
                    foreach (var item in rowsByLevelId.Values.OrderBy(a => a.Elevation))
                    {
                        item.IsFmLevel = Options.IsPublic;
                        double closestDrawingDistance = 0.01;
                        string matchedExternalId = null;
                        foreach (var defaultDrawing in defaultDrawings)
                        {
                            if (Math.Abs(defaultDrawing.Key - item.Elevation) < closestDrawingDistance)
                            {
                                closestDrawingDistance = Math.Abs(defaultDrawing.Key - item.Elevation);
                                matchedExternalId = defaultDrawing.Value;
                            }
                        }
                        int closestIndex = -1;
                        // Second pass: the nearest target level strictly within 0.2 wins. A level
                        // whose ExternalID equals the matched drawing's id overrides this choice,
                        // because CalbedexLevelIndex is set directly and is kept below.
                        double closestLevelDistance = 0.2;
                        for (int i = 0; i < mappings.Length; i++)
                        {
                            // For example, a row at 3.0 with targets at 2.85 and 3.1 picks the
                            // second one, at distance 0.1. The first one, at 0.15, is also inside
                            // 0.2 but farther away.
                            double distance = Math.Abs(mappings[i].Elevation.Value - item.Elevation);
                            if (distance < closestLevelDistance)
                            {
                                closestIndex = i;
                                closestLevelDistance = distance;
                            }
                            if (mappings[i].ExternalID == matchedExternalId)
                            {
                                item.CalbedexLevelIndex = i;
                            }
                        }
                        // When no target lies within 0.2, a per-row placeholder with a null
                        // ExternalId is appended. It is selected only if the id pass left the
                        // index unset. The user type becomes Unknown either way. The null
                        // ExternalId makes NewLevelNameVisibility visible so a new name can be
                        // typed.
                        if (closestIndex >= 0)
                        {
                            if (item.CalbedexLevelIndex < 0)
                            {
                                item.CalbedexLevelIndex = closestIndex;
                            }
                            item.LevelUserType = item.CalbedexLevelList[item.CalbedexLevelIndex].LevelUserType;
                        }
                        else
                        {
                            var noLevel = new LevelRow.LevelOption() { Name = StringResolver.Decode(344078363), ExternalId = null };
                            noLevel.SetElevation(null);
                            noLevel.LevelUserType = LevelUserTypeEnum.Unknown;
                            item.CalbedexLevelList.Add(noLevel);
                            if (item.CalbedexLevelIndex < 0)
                            {
                                item.CalbedexLevelIndex = item.CalbedexLevelList.Count - 1;
                            }
                            item.LevelUserType = LevelUserTypeEnum.Unknown;
                        }
                        item.CalbedexLevelText = item.CalbedexLevelList[item.CalbedexLevelIndex].Name;
                    }
                    // Builds each row's drawing list. It starts with the placeholder, then the
                    // option's own drawing if it is new. Then it appends the buckets of every row,
                    // including this one, whose selected option is the same instance. A row on its
                    // own placeholder therefore receives only its own bucket.
                    foreach (var item in rowsByLevelId.Values)
                    {
                        var drawings = new List<DrawingItem>();
                        drawings.Add(default_drawing);
                        var levelDrawing = new DrawingItem() { DrawingId = item.CalbedexLevelList[item.CalbedexLevelIndex].GetDrawing()?.DrawingId, DefaultDrawingName = item.CalbedexLevelList[item.CalbedexLevelIndex].GetDrawing()?.DefaultDrawingName };
                        if (!string.IsNullOrEmpty(levelDrawing.DrawingId) && !string.IsNullOrEmpty(levelDrawing.DefaultDrawingName) && !DefaultDrawingList.Values.Any(drawings => drawings.Any(drawing => drawing.DrawingId == levelDrawing.DrawingId)))
                        {
                            drawings.Add(levelDrawing);
                        }
                        foreach (var levelEntry in rowsByLevelId.Values)
                        {
                            if (item.CalbedexLevelList[item.CalbedexLevelIndex] == levelEntry.CalbedexLevelList[levelEntry.CalbedexLevelIndex])
                            {
                                drawings.AddRange(DefaultDrawingList[levelEntry.LevelId]);
                            }
                        }
                        item.DefaultDrawingList = drawings;
                        {
                            // The loop does not break, so if an id occurs twice the last position
                            // wins. When nothing matches, the -1 from row creation is clamped to
                            // the placeholder at 0.
                            string externalName = item.CalbedexLevelList[item.CalbedexLevelIndex].GetDrawing()?.DrawingId;
                            for (int i = 0; i < item.DefaultDrawingList.Count; i++)
                            {
                                if (item.DefaultDrawingList[i].DrawingId == externalName)
                                {
                                    item.DefaultDrawingIndex = i;
                                }
                            }
                            item.DefaultDrawingIndex = item.DefaultDrawingIndex < 0 ? 0 : item.DefaultDrawingIndex;
                        }
                    }

                    // Published sorted by elevation. Since this runs inside Invoke, the List
                    // notice is raised on the dispatcher's thread.
                    this.List = new NotifyingCollection<LevelRow>(rowsByLevelId.Values.OrderBy(a => a.Elevation).ToList());
                    #endregion automatic level mapping
                }));
                // Reached only after Invoke returns. Its property notice fires on the pool thread,
                // while the state change is posted to the captured context.
                this.NextEnabled = true;
            }

            /// <summary>
            /// Runs through asyncOperation.Post on the captured context, and passes null for both
            /// sender and args.
            /// </summary>
            private void OnStateChanged(object value)
            {
                if (this.stateChanged != null)
                {
                    this.stateChanged(null, null);
                }
            }

            #endregion Methods

            /// <summary>
            /// One grid row per Revit level. CalbedexLevelIndex points into CalbedexLevelList, and
            /// -1 means not chosen yet. Its setter raises no change notice, so callers notify by
            /// hand.
            /// </summary>
            public sealed class LevelRow : INotifyPropertyChanged
            {
                #region Fields

                private string _calbedexLevelText;
                private string _newLevelText;
                private LevelUserTypeEnum _levelUserType;
                private int _defaultDrawingIndex;
                private List<DrawingItem> _defaultDrawingList;
                /// <summary>
                /// The Revit level's integer id. It is the key into DefaultDrawingList and becomes
                /// LevelRecord.ElementId.
                /// </summary>
                public int LevelId;
                public string LevelName;
                /// <summary>
                /// The value LoadLevels computes: converted ProjectElevation plus the client's Y
                /// offset. Rows are sorted and matched by it.
                /// </summary>
                public double Elevation;
                /// <summary>
                /// Set from the session's IsPublic. It decides which of the two name-entry
                /// visibilities is shown.
                /// </summary>
                public bool IsFmLevel;
                private string _revitLevel;
                private List<LevelOption> _calbedexLevelList;
                private List<LevelOption> _calbedexFmFloorList;
                private int _calbedexLevelIndex;
                private int? _calbedexFmFloorIndex;

                #endregion Fields

                #region Events

                public event PropertyChangedEventHandler PropertyChanged;

                #endregion Events

                #region Properties

                public string CalbedexLevelText { get { return this._calbedexLevelText; } set { if (this._calbedexLevelText != value) { this._calbedexLevelText = value; NotifyChanged(StringResolver.Decode(344078344)); } } }

                public string NewLevelText { get { return this._newLevelText; } set { if (this._newLevelText != value) { this._newLevelText = value; NotifyChanged(StringResolver.Decode(344078371)); } } }

                public string RevitLevel { get { return this._revitLevel; } set { this._revitLevel = value; } }

                public List<LevelOption> CalbedexLevelList { get { return this._calbedexLevelList; } set { this._calbedexLevelList = value; } }

                public List<LevelOption> CalbedexFmFloorList { get { return this._calbedexFmFloorList; } set { this._calbedexFmFloorList = value; } }

                public int CalbedexLevelIndex { get { return this._calbedexLevelIndex; } set { this._calbedexLevelIndex = value; } }

                public int? CalbedexFmFloorIndex { get { return this._calbedexFmFloorIndex; } set { this._calbedexFmFloorIndex = value; } }

                /// <summary>
                /// Notifies only when a different list instance is assigned. Re-assigning the list
                /// a row already shares raises nothing.
                /// </summary>
                public List<DrawingItem> DefaultDrawingList { get { return this._defaultDrawingList; } set { if (this._defaultDrawingList != value) { this._defaultDrawingList = value; NotifyChanged(StringResolver.Decode(344078416)); } } }

                public int DefaultDrawingIndex
                {
                    get { return this._defaultDrawingIndex; }

                    set
                    {
                        if (this._defaultDrawingIndex == value)
                            return;
                        this._defaultDrawingIndex = value;
                        NotifyChanged(StringResolver.Decode(344078415));
                    }
                }

                /// <summary>
                /// Unlike the text setters, this raises no notice, so callers announce the change
                /// themselves.
                /// </summary>
                public LevelUserTypeEnum LevelUserType
                {
                    get { return this._levelUserType; }

                    set
                    {
                        if (this._levelUserType != value)
                        {
                            this._levelUserType = value;
                        }
                    }
                }

                /// <summary>
                /// Computed on read. It is visible only when the chosen option has a null
                /// ExternalId, which is the placeholder. It refreshes only when someone raises its
                /// name by hand.
                /// </summary>
                public System.Windows.Visibility NewLevelNameVisibility { get { if (this.CalbedexLevelIndex >= 0 && this.CalbedexLevelList[this.CalbedexLevelIndex].ExternalId == null) return System.Windows.Visibility.Visible; return System.Windows.Visibility.Collapsed; } }

                /// <summary>
                /// Exactly one of this and NewLevelNameTextVisibility is Visible, depending on
                /// IsFmLevel.
                /// </summary>
                public System.Windows.Visibility NewLevelNameDropDownVisibility { get { if (this.IsFmLevel) return System.Windows.Visibility.Visible; return System.Windows.Visibility.Collapsed; } }

                public System.Windows.Visibility NewLevelNameTextVisibility { get { if (!this.IsFmLevel) return System.Windows.Visibility.Visible; return System.Windows.Visibility.Collapsed; } }

                #endregion Properties

                #region Methods

                public void NotifyChanged(string propName)
                {
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
                    }
                }

                #endregion Methods

                /// <summary>
                /// One target-level entry. ExternalId is null only for the placeholder. Instances
                /// are shared across rows, so reference equality means the same target level.
                /// </summary>
                public sealed class LevelOption
                {
                    #region Fields

                    private string _name;
                    public string ExternalId;
                    private LevelUserTypeEnum _levelUserType;
                    private DrawingItem _drawing;
                    private double? _elevation;

                    #endregion Fields

                    #region Properties

                    public string Name { get { return this._name; } set { this._name = value; } }

                    public LevelUserTypeEnum LevelUserType { get { return this._levelUserType; } set { this._levelUserType = value; } }

                    #endregion Properties

                    #region Methods

                    public DrawingItem GetDrawing()
                    {
                        return this._drawing;
                    }

                    public void SetDrawing(DrawingItem value)
                    {
                        this._drawing = value;
                    }

                    public double? GetElevation()
                    {
                        return this._elevation;
                    }

                    public void SetElevation(double? value)
                    {
                        this._elevation = value;
                    }

                    #endregion Methods
                }
            }
        }

        #endregion viewmodel

        /// <summary>
        /// Treats drawings as equal when their DrawingIds match, and two nulls as equal.
        /// GetHashCode dereferences both the item and its DrawingId, so it expects neither to be
        /// null.
        /// </summary>
        public sealed class DrawingComparer : IEqualityComparer<DrawingItem>
        {
            public bool Equals(DrawingItem x, DrawingItem y)
            {
                if (x is null && y is null)
                    return true;
                if (x is null || y is null)
                    return false;
                return x.DrawingId == y.DrawingId;
            }

            public int GetHashCode(DrawingItem x)
            {
                return x.DrawingId.GetHashCode();
            }
        }

        /// <summary>
        /// A drawing choice for a level. The placeholder entry has an empty DrawingId. Other
        /// entries carry a salted hash of a view's UniqueId, or the drawing id that the level
        /// mapping supplies for a target level.
        /// </summary>
        public sealed class DrawingItem
        {
            #region Fields

            private string _defaultDrawingName;
            public string DrawingId;

            #endregion Fields

            #region Properties

            public string DefaultDrawingName { get { return this._defaultDrawingName; } set { this._defaultDrawingName = value; } }

            #endregion Properties
        }
    }
}
