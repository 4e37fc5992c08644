/*
 * Lets the user pair each Revit level used by the selected sheets and drawing viewports with a
 * project level from a stored mapping, and pick a default drawing for each pair. LoadRevitState
 * queues LoadDrawingsAsync on the thread pool. That method gathers the mapping, elevation names
 * and FM floors into a MappingLoader, then synchronously invokes LoadLevels on the Dispatcher.
 * LoadLevels builds one LevelRow per distinct level, matches it by stored ExternalID or nearest
 * elevation, and publishes the rows as List. The combo handlers keep rows that share a project
 * level on a common drawing list, and SaveLevels writes one record per row into Options.mdr.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using PluginCore.RPC;
using wfm = System.Windows.Forms;
using ExportOptions = dje_q6PHHXP98U842XGF7MHEJT97T7WYPARDU27M6ZPGYCY2W3MA37W2EYDRT7JXZVKYBT33WH4EUYTHHFK9BFDJTP43EQMHUHLLX5HV4Y82_ejd;
using UploadAction = dje_q6PHHXP98U842XGF7MHEJT97T7WYPARDU27M6ZPGYCY2W3MA37W2EYDRT7JXZVKYBT33WH4EUYTHHFK9BFDJTP43EQMHUHLLX5HV4Y82_ejd.UploadOperations.dje_qBKV3HB8GHZHANKK6229974H7UBTYRYXNL3J4Q5TM5XMKWY89NHUA_ejd;

namespace PririLor.Ui
{
    /// <summary>
    /// Interaction logic for Basepoints_MvtAngleLevels.xaml
    /// </summary>
    public sealed partial class LevelMappingPage : UserControl, IWizardPage
    {
        /// <summary>
        /// Handlers added by AddNextHandler, held as one multicast delegate.
        /// </summary>
        private RoutedEventHandler nextHandler;

        /// <summary>
        /// Raised again from the view model's dataChanged, which is posted whenever NextEnabled
        /// actually changes value.
        /// </summary>
        public event EventHandler DataChanged;
        /// <summary>
        /// SaveLevels writes the mapping only when this has at least one subscriber, and raises it
        /// after every row has been stored.
        /// </summary>
        public event CompletionHandler RefreshRequested;

        /// <summary>
        /// Creates the view model and makes it the DataContext, so GetViewModel works from here on.
        /// </summary>
        public LevelMappingPage()
        {
            InitializeComponent();
            SetViewModel(new MappingViewModel());

            // The ?. inside the lambda reads the subscribers when the event is raised, so handlers
            // attached to the page later still receive it with the original sender and arguments.
            GetViewModel().AddDataChanged((o, a) => DataChanged?.Invoke(o, a));
        }

        /// <summary>
        /// Returns the view model's Options, which stays null until the Options setter has been
        /// assigned.
        /// </summary>
        public ExportOptions GetOptions()
        {
            return GetViewModel().Options;
        }

        public ExportOptions Options { set => GetViewModel().Options = value; }

        /// <summary>
        /// The title text is looked up in the resource table by its numeric key.
        /// </summary>
        public string Title => ResourceDecoder.GetString(1125789023);

        public bool SkipPage => ShouldSkipPage();

        /// <summary>
        /// Skips when mcm is set or mdq is clear. Otherwise it skips only when no non-deleted sheet
        /// or drawing viewport resolves to a view that has a GenLevel. Example: two sheets, one
        /// marked Delete and the other a view without GenLevel, leave views empty, so the result is
        /// true.
        /// </summary>
        private bool ShouldSkipPage()
        {
            if (GetViewModel().Options.mcm || !GetViewModel().Options.mdq)
            {
                return true;
            }

            List<View> views = new List<View>();

            // Resolves an id against the document from med() and keeps it only when the element is
            // a View with a non-null GenLevel; other element types fall out through the as cast.
            Action<ElementId> collect = id =>
            {
                View view = GetOptions().med().GetElement(id) as View;
                Autodesk.Revit.DB.Level level = view != null ? view.GenLevel : null;

                if (level != null)
                {
                    views.Add(view);
                }
            };

            // Selected sheets
            foreach (var sheet in GetViewModel().Options.mdi.Where(item => item.meu != UploadAction.Delete))
            {
                // Each sheet's mes is used as the integer element id of its view.
                collect(new ElementId(sheet.mes));
            }

            // Selected drawings
            foreach (var drawing in GetViewModel().Options.mdh.Where(item => item.meu != UploadAction.Delete))
            {
                // met holds the viewport's element id; drawings with no value or a non-positive
                // one are ignored.
                if (drawing.met.HasValue && drawing.met.Value > 0)
                {
                    // Collects the viewport's ViewId, so the level is taken from the view placed
                    // in the viewport rather than from the viewport itself.
                    collect((GetOptions().med().GetElement(new ElementId(drawing.met.Value)) as Autodesk.Revit.DB.Viewport)?.ViewId);
                }
            }

            return !views.Any();
        }

        /// <summary>
        /// Explicit cast, so it throws if DataContext has been replaced with an object of another
        /// type; it yields null if DataContext is null.
        /// </summary>
        public MappingViewModel GetViewModel()
        {
            return (MappingViewModel)this.DataContext;
        }

        public void SetViewModel(MappingViewModel viewModel)
        {
            this.DataContext = viewModel;
        }

        public void AddNextHandler(RoutedEventHandler handler)
        {
            // Combining with a null delegate yields the handler itself, so the first registration
            // needs no special case.
            nextHandler = (RoutedEventHandler)Delegate.Combine(nextHandler, handler);
        }

        public void RemoveNextHandler(RoutedEventHandler handler)
        {
            nextHandler = (RoutedEventHandler)Delegate.Remove(nextHandler, handler);
        }

        /// <summary>
        /// View model bound as DataContext. It holds the export options, the level rows, and the
        /// drawing lists per Revit level.
        /// </summary>
        public sealed class MappingViewModel : INotifyPropertyChanged
        {
            private NotifyingCollection<LevelRow> list;
            private bool nextEnabled;
            private bool isRevitFm;
            private ExportOptions options;
            private bool hasValidLevelMapping;
            /// <summary>
            /// Keyed by Revit level integer ids converted to double, plus the key -1, whose list
            /// holds only the placeholder "no drawing" item.
            /// </summary>
            private Dictionary<double, List<DrawingItem>> defaultDrawingList;
            private EventHandler dataChanged;
            /// <summary>
            /// Created with the view model, so it captures the synchronization context current at
            /// that time (the UI thread when built in the page constructor); Post from the worker
            /// thread then runs RaiseDataChanged there.
            /// </summary>
            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

            public ExportOptions Options { get => options; set => options = value; }
            /// <summary>
            /// Plain storage with no change notification.
            /// </summary>
            public bool validLevelMapping { get => hasValidLevelMapping; set => hasValidLevelMapping = value; }

            /// <summary>
            /// Raises a change so bindings that depend on the FM mode refresh.
            /// </summary>
            public bool IsRevitFM
            {
                get => isRevitFm;
                set
                {
                    isRevitFm = value;

                    OnPropertyChanged(ResourceDecoder.GetString(1125786670));
                }
            }

            /// <summary>
            /// The equality check stops repeated values from re-notifying and re-posting
            /// DataChanged. LoadDrawingsAsync sets this from a worker thread, so PropertyChanged
            /// runs on that thread, while DataChanged is posted to the captured context.
            /// </summary>
            public bool NextEnabled
            {
                get => nextEnabled;
                set
                {
                    if (nextEnabled == value)
                    {
                        return;
                    }

                    nextEnabled = value;

                    OnPropertyChanged(ResourceDecoder.GetString(1125793601));

                    asyncOperation.Post(RaiseDataChanged, null);
                }
            }

            /// <summary>
            /// Every LevelUserTypeEnum value except the lowest one returned by Enum.GetValues. The
            /// combo handlers cast SelectedIndex + 1 back to the enum, which lands on the shown
            /// item when the underlying values run consecutively from 0.
            /// </summary>
            public List<LevelUserTypeEnum> LevelUserTypes
            {
                get
                {
                    var types = Enum.GetValues(typeof(LevelUserTypeEnum)).Cast<LevelUserTypeEnum>().ToList();

                    return types.GetRange(1, types.Count - 1);
                }
            }

            /// <summary>
            /// LoadLevels assigns a fresh collection, and the notification makes the bound list
            /// pick it up.
            /// </summary>
            public NotifyingCollection<LevelRow> List
            {
                get => list;
                set
                {
                    list = value;

                    OnPropertyChanged(ResourceDecoder.GetString(1125793594));
                }
            }

            public Dictionary<double, List<DrawingItem>> DefaultDrawingList { get => defaultDrawingList; set => defaultDrawingList = value; }

            private void OnPropertyChanged(string name)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public void AddDataChanged(EventHandler handler)
            {
                dataChanged = (EventHandler)Delegate.Combine(dataChanged, handler);
            }

            public void RemoveDataChanged(EventHandler handler)
            {
                dataChanged = (EventHandler)Delegate.Remove(dataChanged, handler);
            }

            /// <summary>
            /// Runs on a thread-pool thread with the page's Dispatcher as its argument, and keeps
            /// NextEnabled false for the whole load. It reads the mapping and options here, then
            /// blocks on Dispatcher.Invoke while LoadLevels builds the rows on the UI thread.
            /// </summary>
            internal void LoadDrawingsAsync(object a)
            {
                var loader = new MappingLoader();
                loader.ViewModel = this;

                this.NextEnabled = false;

                // Start empty, so a mapping with null or empty Levels produces no project levels
                // and every row falls back to the unknown entry.
                loader.ViewLevels = new ViewLevel[0];
                loader.ElevationNames = new Dictionary<double, string>();

                // Try to find a matching level mapping
                var mapping = this.Options.mee().guj(this.Options.mcd, this.Options.mcf);

                // The mapping comes from mee().guj with mcd and mcf; ViewLevels is replaced only
                // when it holds at least one level.
                if (mapping.Levels != null)
                {
                    if (mapping.Levels.Count > 0)
                    {
                        loader.ViewLevels = mapping.Levels.ToArray();
                    }
                }

                // Keyed by elevation, so a later mapping with the same elevation overwrites the
                // earlier ExternalID.
                foreach (ResponseLevelsElevationMapping pt in mapping.ElevationMappings)
                {
                    loader.ElevationNames[pt.Elevation] = pt.ExternalID;
                }

                // LoadLevels reads Elevation.Value without checks, so this filter has to run
                // before the entries and the loader are used.
                loader.ViewLevels = loader.ViewLevels.Where(oa => oa.Elevation.HasValue && !double.IsNaN(oa.Elevation.Value)).ToArray(); // Remove invalid elevation portions of the request

                loader.LevelEntries = new List<LevelRow.LevelEntry>();

                // Empty-id item that becomes the first choice (index 0) in every row's drawing
                // list; SaveLevels writes its empty id when it is selected.
                loader.DefaultDrawing = new DrawingItem()
                {
                    DrawingId = string.Empty,
                    DefaultDrawingName = ResourceDecoder.GetString(1125789089),
                };

                DefaultDrawingList = new Dictionary<double, List<DrawingItem>>();
                // The -1 list makes the placeholder count as already present when LoadLevels
                // checks all lists for a duplicate default drawing.
                DefaultDrawingList[-1] = new List<DrawingItem>() { loader.DefaultDrawing };

                loader.FmFloors = new List<LevelRow.LevelEntry>();

                // FM floor entries exist only when mcz is set; each floor name from mef().ftm()
                // becomes a nameless-id LevelEntry.
                if (this.Options.mcz)
                {
                    loader.FmFloors = this.Options.mef().ftm().Select(name => new LevelRow.LevelEntry() { Name = name }).ToList();
                }

                // Auto generate level mapping
                foreach (var viewLevel in loader.ViewLevels)
                {
                    // One entry per ViewLevel, in the same order. LoadLevels indexes ViewLevels
                    // and each row's CalbedexLevelList with the same index, which relies on this
                    // ordering.
                    var entry = new LevelRow.LevelEntry()
                    {
                        ExternalId = viewLevel.ExternalID,
                        Name = viewLevel.Name + ResourceDecoder.GetString(1125788732) + viewLevel.Elevation.Value.ToString(ResourceDecoder.GetString(1125788707), CultureInfo.InvariantCulture) + ResourceDecoder.GetString(1125788712),
                        LevelUserType = viewLevel.UserType,
                    };
                    // The project level's own default drawing is stored on the entry and offered
                    // later in the drawing lists of rows that select it.
                    entry.SetElevation(viewLevel.Elevation);
                    entry.SetDefaultDrawing(new DrawingItem()
                    {
                        DrawingId = viewLevel.DefaultDrawingExternalID,
                        DefaultDrawingName = viewLevel.DefaultDrawingName,
                    });

                    loader.LevelEntries.Add(entry);
                }

                // mcl as UTF-8 bytes, passed with each view's UniqueId to DocumentHelpers.ddl to
                // form drawing ids.
                loader.Utf8Bytes = Encoding.UTF8.GetBytes(this.Options.mcl);

                loader.LevelsById = new Dictionary<int, LevelRow>();

                ((System.Windows.Threading.Dispatcher)a).Invoke(new wfm.MethodInvoker(loader.LoadLevels));

                // Invoke has returned, so List is populated; this change posts DataChanged to the
                // UI context.
                this.NextEnabled = true;
            }

            /// <summary>
            /// Runs on the captured context via Post; handlers receive null sender and null
            /// arguments.
            /// </summary>
            private void RaiseDataChanged(object state)
            {
                if (dataChanged != null)
                {
                    dataChanged(null, null);
                }
            }

            /// <summary>
            /// One row per distinct Revit level that is the GenLevel of a gathered view. It holds
            /// the candidate project levels, the chosen index, the drawing choices and the chosen
            /// drawing.
            /// </summary>
            public sealed class LevelRow : INotifyPropertyChanged
            {
                private string levelText;
                private string newLevelText;
                private PluginCore.RPC.LevelUserTypeEnum levelUserType;
                private int defaultDrawingIndex;
                private List<DrawingItem> defaultDrawingList;

                /// <summary>
                /// Revit integer element id of the level; also the key into DefaultDrawingList.
                /// </summary>
                public int LevelId;
                public string LevelName;
                /// <summary>
                /// Level project elevation after RevitUnits.FeetToMeters plus Options.mbt.Y;
                /// compared against ViewLevels and elevation-name keys.
                /// </summary>
                public double Elevation;
                /// <summary>
                /// Copied from mcz in LoadLevels and read by the two visibility properties.
                /// </summary>
                public bool ShowNewLevelDropDown;
                string revitLevel;

                private List<LevelEntry> levelList;
                private List<LevelEntry> fmFloorList;
                private int levelIndex;
                private int? fmFloorIndex;

                public void NotifyChanged(string name)
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(name));
                    }
                }

                public event PropertyChangedEventHandler PropertyChanged;

                /// <summary>
                /// Notifies only on real change; LoadLevels and the LevelCombo handler set it to
                /// the selected entry's Name.
                /// </summary>
                public string CalbedexLevelText { get => levelText; set { if (levelText != value) { levelText = value; NotifyChanged(ResourceDecoder.GetString(1125789132)); } } }

                /// <summary>
                /// Initialised to the Revit level name; SaveLevels trims it and uses it as the new
                /// level name.
                /// </summary>
                public string NewLevelText { get => newLevelText; set { if (newLevelText != value) { newLevelText = value; NotifyChanged(ResourceDecoder.GetString(1125789159)); } } }
                public string RevitLevel { get => revitLevel; set { revitLevel = value; } }
                public List<LevelEntry> CalbedexLevelList { get => levelList; set => levelList = value; }
                public List<LevelEntry> CalbedexFmFloorList { get => fmFloorList; set => fmFloorList = value; }

                /// <summary>
                /// No notification on set; the combo handler raises the matching notifications
                /// itself through NotifyChanged.
                /// </summary>
                public int CalbedexLevelIndex { get => levelIndex; set => levelIndex = value; }
                public int? CalbedexFmFloorIndex { get => fmFloorIndex; set => fmFloorIndex = value; }

                /// <summary>
                /// Replacing the list notifies, which is why the handlers assign whole lists
                /// instead of editing them.
                /// </summary>
                public List<DrawingItem> DefaultDrawingList { get => defaultDrawingList; set { if (defaultDrawingList != value) { defaultDrawingList = value; NotifyChanged(ResourceDecoder.GetString(1125789076)); } } }
                public int DefaultDrawingIndex { get => defaultDrawingIndex; set { if (defaultDrawingIndex != value) { defaultDrawingIndex = value; NotifyChanged(ResourceDecoder.GetString(1125789067)); } } }

                /// <summary>
                /// Never raises PropertyChanged, even when the value changes.
                /// </summary>
                public LevelUserTypeEnum LevelUserType { get => levelUserType; set { if (levelUserType != value) { levelUserType = value; } } }

                /// <summary>
                /// Visible when a valid entry is selected and its ExternalId is null, as with the
                /// unknown entry LoadLevels appends; an index of -1 collapses it.
                /// </summary>
                public Visibility NewLevelNameVisibility =>
                    CalbedexLevelIndex >= 0 && CalbedexLevelList[CalbedexLevelIndex].ExternalId == null ? Visibility.Visible : Visibility.Collapsed;

                /// <summary>
                /// These two visibilities are always opposite, switching between a drop-down and a
                /// text box for the new level name.
                /// </summary>
                public Visibility NewLevelNameDropDownVisibility => ShowNewLevelDropDown ? Visibility.Visible : Visibility.Collapsed;
                public Visibility NewLevelNameTextVisibility => (!ShowNewLevelDropDown) ? Visibility.Visible : Visibility.Collapsed;

                /// <summary>
                /// Candidate project level. The same instances from LevelEntries are added to every
                /// row's list, so handlers find rows that share a project level by comparing
                /// entries by reference.
                /// </summary>
                public sealed class LevelEntry
                {
                    private string name;
                    public string ExternalId;
                    private PluginCore.RPC.LevelUserTypeEnum levelUserType;
                    private DrawingItem defaultDrawing;
                    /// <summary>
                    /// Null for the unknown entry; SaveLevels stores it as meo.
                    /// </summary>
                    private double? elevation;

                    public string Name { get => name; set => name = value; }
                    public LevelUserTypeEnum LevelUserType { get => levelUserType; set => levelUserType = value; }

                    public DrawingItem GetDefaultDrawing()
                    {
                        return this.defaultDrawing;
                    }

                    public void SetDefaultDrawing(DrawingItem drawing)
                    {
                        this.defaultDrawing = drawing;
                    }

                    public double? GetElevation()
                    {
                        return this.elevation;
                    }

                    public void SetElevation(double? value)
                    {
                        this.elevation = value;
                    }
                }
            }

            /// <summary>
            /// Despite its name, it compares DrawingId, just like DrawingIdFilter.
            /// </summary>
            internal sealed class DrawingNameFilter
            {
                public string targetName;

                internal bool MatchesDrawingName(DrawingItem a)
                {
                    return a.DrawingId == this.targetName;
                }
            }

            /// <summary>
            /// Holds the target so an instance method can serve as the predicate for Any.
            /// </summary>
            internal sealed class DrawingIdFilter
            {
                public string targetId;

                internal bool MatchesId(DrawingItem a)
                {
                    return a.DrawingId == this.targetId;
                }
            }

            /// <summary>
            /// Inputs prepared on the worker thread by LoadDrawingsAsync for LoadLevels, which then
            /// runs on the UI thread.
            /// </summary>
            internal sealed class MappingLoader
            {
                public MappingViewModel ViewModel;

                public Dictionary<int, LevelRow> LevelsById;
                public List<LevelRow.LevelEntry> FmFloors;
                public List<LevelRow.LevelEntry> LevelEntries;
                public byte[] Utf8Bytes;
                public Dictionary<double, string> ElevationNames;
                public PluginCore.RPC.ViewLevel[] ViewLevels;

                public DrawingItem DefaultDrawing;

                /// <summary>
                /// Gathers views, creates one row per distinct GenLevel, and adds each level's
                /// sheets and drawings to its DefaultDrawingList entry. It then matches rows to
                /// project levels and builds each row's drawing choices before publishing List
                /// sorted by elevation.
                /// </summary>
                internal void LoadLevels()
                {
                    // Matching, and making a new list
                    var views = new List<View>();

                    // Copy sheets
                    if (this.ViewModel.Options.mcq)
                    {
                        // Iterate through the selected sheets
                        foreach (var sheet in this.ViewModel.Options.mdi.Where(item => item.meu != UploadAction.Delete))
                        {
                            views.Add(this.ViewModel.Options.med().GetElement(new ElementId(sheet.mes)) as View);
                        }
                    }

                    // Copy drawings
                    if (this.ViewModel.Options.mcr)
                    {
                        // Every mdh entry is considered here, including those marked Delete, so
                        // their levels still get rows; the later drawing loop filters Delete.
                        foreach (var drawing in this.ViewModel.Options.mdh)
                        {
                            if (drawing.met == null)
                            {
                                continue;
                            }

                            // Get the new drawing id
                            if (drawing.met.Value > 0)
                            {
                                // Add the drawing list to the level
                                var viewport = (this.ViewModel.Options.med().GetElement(new ElementId(drawing.met.Value)) as Autodesk.Revit.DB.Viewport);

                                // Get the drawing and set it as the view id
                                views.Add(this.ViewModel.Options.med().GetElement(viewport.ViewId) as Autodesk.Revit.DB.View);
                            }
                        }
                    }

                    // Create a level mapping for every level that has a view
                    foreach (var view in views)
                    {
                        // A view without GenLevel adds no row.
                        var level = view.GenLevel;

                        if (level == null)
                        {
                            // Not a level view element
                            continue;
                        }

                        // Several views on the same level share one row; the first view seen
                        // creates it.
                        if (!this.LevelsById.TryGetValue(level.Id.IntegerValue, out var row))
                        {
                            // Create a placeholder level mapping
                            row = new LevelRow()
                            {
                                CalbedexLevelIndex = -1,
                                CalbedexLevelList = new List<LevelRow.LevelEntry>(),

                                // FM floor list
                                CalbedexFmFloorList = this.FmFloors,

                                DefaultDrawingIndex = -1,
                                DefaultDrawingList = new List<DrawingItem>(),

                                LevelId = level.Id.IntegerValue,
                                LevelName = level.Name,
                                Elevation = RevitUnits.FeetToMeters(level.ProjectElevation) + this.ViewModel.Options.mbt.Y,
                                NewLevelText = level.Name
                            };
                            // Every row's list begins with the shared LevelEntries in ViewLevels
                            // order; an unknown entry may be appended later.
                            row.CalbedexLevelList.AddRange(this.LevelEntries); // Add the project level list
                            // Display text built the same way as the project entries' names, from
                            // the level name and its invariant-formatted elevation.
                            row.RevitLevel = row.LevelName + ResourceDecoder.GetString(1125788732) + row.Elevation.ToString(ResourceDecoder.GetString(1125788707), CultureInfo.InvariantCulture) + ResourceDecoder.GetString(1125788712);
                            this.LevelsById.Add(row.LevelId, row);

                            // Check for a drawing entry
                            if (!this.ViewModel.DefaultDrawingList.ContainsKey(level.Id.IntegerValue))
                            {
                                // Create the drawing entry
                                this.ViewModel.DefaultDrawingList[level.Id.IntegerValue] = new List<DrawingItem>();
                            }
                        }
                    }

                    // Add the selected sheet views to the drawing list of their level
                    foreach (var sheet in this.ViewModel.Options.mdi.Where(item => item.meu != UploadAction.Delete))
                    {
                        // Cannot fail. Otherwise invalid data
                        var view = this.ViewModel.Options.med().GetElement(new ElementId(sheet.mes)) as Autodesk.Revit.DB.View;

                        // Check for drawing list entry
                        if (view.GenLevel != null)
                        {
                            // Drawing id formed from the view's UniqueId and Utf8Bytes; used to
                            // avoid adding the same sheet twice to a level's list.
                            var idFilter = new DrawingIdFilter()
                            {
                                targetId = DocumentHelpers.ddl(view.UniqueId, this.Utf8Bytes)
                            };

                            // Try to find drawing
                            if (this.ViewModel.DefaultDrawingList.ContainsKey(view.GenLevel.Id.IntegerValue) && !this.ViewModel.DefaultDrawingList[view.GenLevel.Id.IntegerValue].Any(idFilter.MatchesId))
                            {
                                // Only levels that received a row have a DefaultDrawingList key;
                                // each sheet is added at most once per level.
                                this.ViewModel.DefaultDrawingList[view.GenLevel.Id.IntegerValue].Add(new DrawingItem()
                                {
                                    DrawingId = idFilter.targetId,
                                    DefaultDrawingName = view.Name,
                                });
                            }
                        }
                    }

                    // Add the selected drawings to the drawing list of the level of their main view
                    foreach (var drawing in this.ViewModel.Options.mdh.Where(item => item.meu != UploadAction.Delete))
                    {
                        // Entries without a viewport id are skipped.
                        if (drawing.met == null)
                        {
                            continue;
                        }

                        if (drawing.met.HasValue && drawing.met.Value > 0)
                        {
                            // get the main view from the derivative view viewport
                            var viewport = this.ViewModel.Options.med().GetElement(new ElementId(drawing.met.Value)) as Autodesk.Revit.DB.Viewport;
                            var mainView = this.ViewModel.Options.med().GetElement(viewport.ViewId) as Autodesk.Revit.DB.View;

                            // Check for drawing list entry
                            if (mainView.GenLevel != null)
                            {
                                // The id comes from the element at drawing.mes, not from the
                                // viewport's view; the level comes from the viewport's view. The
                                // display name is taken from mey.
                                var nameFilter = new DrawingNameFilter()
                                {
                                    targetName = DocumentHelpers.ddl((this.ViewModel.Options.med().GetElement(new ElementId(drawing.mes)) as View).UniqueId, this.Utf8Bytes),
                                };

                                // Try to find drawing
                                if (this.ViewModel.DefaultDrawingList.ContainsKey(mainView.GenLevel.Id.IntegerValue) && !this.ViewModel.DefaultDrawingList[mainView.GenLevel.Id.IntegerValue].Any(nameFilter.MatchesDrawingName))
                                {
                                    this.ViewModel.DefaultDrawingList[mainView.GenLevel.Id.IntegerValue].Add(new DrawingItem()
                                    {
                                        DrawingId = DocumentHelpers.ddl((this.ViewModel.Options.med().GetElement(new ElementId(drawing.mes)) as View).UniqueId, this.Utf8Bytes),
                                        DefaultDrawingName = drawing.mey,
                                    });
                                }
                            }
                        }
                    }

                    // Each row temporarily shares its level's list object from the view model; the
                    // loop below replaces it with a combined list.
                    foreach (var pair in this.LevelsById)
                    {
                        pair.Value.DefaultDrawingList = this.ViewModel.DefaultDrawingList[pair.Value.LevelId];
                    }

                    // Generate drawing list to pick from
                    foreach (var row in this.LevelsById.Values.OrderBy(item => item.Elevation))
                    {
                        row.ShowNewLevelDropDown = this.ViewModel.Options.mcz;

                        // Picks the elevation-name key closest to the row within 0.01. Example:
                        // row 3.000 with keys 2.995 and 3.004: the first gives 0.005 and narrows
                        // Offset, the second gives 0.004 and wins.
                        double Offset = 0.01; // Try to find an exact match from the elevation mappings
                        string DrawingMapping = null;

                        foreach (var elevationName in this.ElevationNames)
                        {
                            if (Math.Abs(elevationName.Key - row.Elevation) < Offset)
                            {
                                Offset = Math.Abs(elevationName.Key - row.Elevation);
                                DrawingMapping = elevationName.Value;
                            }
                        }

                        int RealToCalbedexIndex = -1;

                        // Find the closest project level by elevation
                        {

                            // Nearest project level within 0.2. Example: ViewLevels at 0, 3.0 and
                            // 3.15 with a row at 3.1: index 1 gives 0.1, index 2 gives 0.05, so
                            // index 2 is chosen.
                            double RealWorldOffset = 0.2;

                            for (int ab = 0; ab < this.ViewLevels.Length; ab++)
                            {
                                var o = Math.Abs(this.ViewLevels[ab].Elevation.Value - row.Elevation);

                                if (o < RealWorldOffset)
                                {
                                    RealToCalbedexIndex = ab;
                                    RealWorldOffset = o;
                                }

                                // A stored mapping whose ExternalID equals this project level's ID
                                // overrides the nearest-elevation pick below. The index ab into
                                // ViewLevels is reused as an index into CalbedexLevelList, which
                                // holds only if LevelEntries was built from ViewLevels in the same
                                // order.
                                if (this.ViewLevels[ab].ExternalID == DrawingMapping)
                                {
                                    row.CalbedexLevelIndex = ab;
                                }
                            }

                            // Test fallback
                            if (RealToCalbedexIndex >= 0)
                            {
                                // A stored ExternalID match set during the loop takes priority;
                                // the nearest elevation is used only when none was found.
                                if (row.CalbedexLevelIndex < 0)
                                {
                                    row.CalbedexLevelIndex = RealToCalbedexIndex;
                                }

                                // The row takes its user type from the selected project entry.
                                var o = row.CalbedexLevelList[row.CalbedexLevelIndex];

                                row.LevelUserType = o.LevelUserType;
                            }
                            else
                            {
                                // Add the custom entry and select it..
                                {
                                    // Created per row and not shared, so it never matches another
                                    // row by reference. When a stored mapping matched but nothing
                                    // lies within 0.2, this entry is still appended while the
                                    // stored index stays selected, and the user type becomes
                                    // Unknown.
                                    var unknownEntry = new LevelRow.LevelEntry()
                                    {
                                        Name = ResourceDecoder.GetString(1125789151), // Property indicating an unknown level.
                                        ExternalId = null,
                                    };
                                    unknownEntry.SetElevation(null);
                                    unknownEntry.LevelUserType = LevelUserTypeEnum.Unknown;
                                    row.CalbedexLevelList.Add(unknownEntry);

                                    if (row.CalbedexLevelIndex < 0)
                                    {
                                        row.CalbedexLevelIndex = row.CalbedexLevelList.Count - 1;
                                    }

                                    row.LevelUserType = LevelUserTypeEnum.Unknown;
                                }
                            }

                            // Default text for mapping text boxes
                            row.CalbedexLevelText = row.CalbedexLevelList[row.CalbedexLevelIndex].Name;
                        }
                    }

                    // Add drawings to each level
                    foreach (var row in this.LevelsById.Values)
                    {
                        // Copies the selected entry's default drawing id and name; both are null
                        // when the entry has none.
                        var app = new PairedDrawingFilter()
                        {
                            PairDrawing = new DrawingItem()
                            {
                                DrawingId = row.CalbedexLevelList[row.CalbedexLevelIndex].GetDefaultDrawing()?.DrawingId,
                                DefaultDrawingName = row.CalbedexLevelList[row.CalbedexLevelIndex].GetDefaultDrawing()?.DefaultDrawingName,
                            },
                        };

                        List<DrawingItem> drawings = new List<DrawingItem>();

                        // The shared placeholder always comes first, so index 0 means "no
                        // drawing".
                        drawings.Add(this.DefaultDrawing);

                        // Append the project level drawing
                        if (!string.IsNullOrEmpty(app.PairDrawing.DrawingId) && !string.IsNullOrEmpty(app.PairDrawing.DefaultDrawingName) && !this.ViewModel.DefaultDrawingList.Values.Any(app.MatchesPair))
                        {
                            // The project level's own drawing is offered only when it has an id
                            // and a name and no list in DefaultDrawingList, including the -1
                            // placeholder list, already holds that id.
                            drawings.Add(app.PairDrawing);
                        }

                        // Append other drawings mapped to the same project level
                        foreach (var other in this.LevelsById.Values)
                        {
                            // Reference comparison of selected entries includes the row itself, so
                            // it gets its own drawings plus those of every row on the same project
                            // entry; rows on their own unknown entry get only their own.
                            if (row.CalbedexLevelList[row.CalbedexLevelIndex] == other.CalbedexLevelList[other.CalbedexLevelIndex])
                            {
                                // It's a match
                                drawings.AddRange(this.ViewModel.DefaultDrawingList[other.LevelId]);
                            }
                        }

                        row.DefaultDrawingList = drawings;

                        // Find the default drawing
                        string DefaultMapping = row.CalbedexLevelList[row.CalbedexLevelIndex].GetDefaultDrawing()?.DrawingId;
                        // The last matching position wins; with no match the index stays -1 from
                        // the initializer and is clamped to the placeholder at 0.
                        for (int ab = 0; ab < row.DefaultDrawingList.Count; ab++)
                        {
                            if (row.DefaultDrawingList[ab].DrawingId == DefaultMapping)
                            {
                                row.DefaultDrawingIndex = ab;
                            }
                        }
                        row.DefaultDrawingIndex = row.DefaultDrawingIndex < 0 ? 0 : row.DefaultDrawingIndex;
                    }

                    // Sorted by elevation ascending; OrderBy is stable, so equal elevations keep
                    // dictionary order.
                    this.ViewModel.List = new NotifyingCollection<LevelRow>(this.LevelsById.Values.OrderBy(kl => kl.Elevation).ToList());
                }
            }

            /// <summary>
            /// Predicate holder for Any over every list in DefaultDrawingList. PairFilter is filled
            /// with IsSameName on first use and reused afterwards.
            /// </summary>
            internal sealed class PairedDrawingFilter
            {
                public DrawingItem PairDrawing;

                internal bool MatchesPair(List<DrawingItem> a)
                {
                    if (PairFilter == null)
                    {
                        PairFilter = IsSameName;
                    }

                    return a.Any(PairFilter);
                }

                public Func<DrawingItem, bool> PairFilter;

                internal bool IsSameName(DrawingItem a)
                {
                    return a.DrawingId == this.PairDrawing.DrawingId;
                }
            }
        }

        /// <summary>
        /// Treats items as equal when their DrawingIds match; two nulls are equal. GetHashCode
        /// needs a non-null item with a non-null DrawingId.
        /// </summary>
        public sealed class DrawingComparer : IEqualityComparer<DrawingItem>
        {
            // Equals method
            public bool Equals(DrawingItem a, DrawingItem b)
            {
                if (a == null && b == null)
                    return true;
                else if (a == null || b == null)
                    return false;
                else
                    return a.DrawingId == b.DrawingId;
            }

            // GetHashCode method
            public int GetHashCode(DrawingItem a)
            {
                return a.DrawingId.GetHashCode();
            }
        }

        /// <summary>
        /// DrawingId is what every filter compares; DefaultDrawingName is the text shown.
        /// </summary>
        public sealed class DrawingItem
        {
            private string drawingName;
            public string DrawingId;

            public string DefaultDrawingName { get => drawingName; set => drawingName = value; }
        }

        /// <summary>
        /// Mirrors the view model flag, which is false while LoadDrawingsAsync runs.
        /// </summary>
        public bool NextEnabled => this.GetViewModel().NextEnabled;

        /// <summary>
        /// Returns at once; the rows appear once the worker's Dispatcher.Invoke has run LoadLevels.
        /// The UI thread must not block waiting for the worker, because that call needs the
        /// Dispatcher.
        /// </summary>
        public void LoadRevitState()
        {
            this.GetViewModel().IsRevitFM = this.GetOptions().mcz;

            ThreadPool.QueueUserWorkItem(this.GetViewModel().LoadDrawingsAsync, this.Dispatcher);
        }

        /// <summary>
        /// Committing the page starts a fresh load of levels and drawings.
        /// </summary>
        void IWizardPage.CommitPage()
        {
            LoadRevitState();
        }

        /// <summary>
        /// Showing the page saves the current rows; SaveLevels does nothing without
        /// RefreshRequested subscribers.
        /// </summary>
        void IWizardPage.ShowPage()
        {
            SaveLevels();
        }

        /// <summary>
        /// Gathers views the same way LoadLevels does, gated by mcq and mcr, and reports whether
        /// any has a GenLevel. It differs from SkipPage, which ignores mcq and mcr and checks mcm
        /// and mdq instead.
        /// </summary>
        public bool HasAssignedLevels()
        {
            bool found = false;

            List<Autodesk.Revit.DB.View> views = new List<Autodesk.Revit.DB.View>();

            // Test for sheets
            if (this.GetOptions().mcq)
            {
                foreach (var sheet in this.GetOptions().mdi.Where(item => item.meu != UploadAction.Delete))
                {
                    views.Add(this.GetOptions().med().GetElement(new ElementId(sheet.mes)) as Autodesk.Revit.DB.View);
                }
            }

            // Test for drawings
            if (this.GetOptions().mcr)
            {
                foreach (var drawing in this.GetOptions().mdh)
                {
                    if (drawing.met == null)
                    {
                        continue;
                    }

                    // Get the new drawing id
                    if (drawing.met.Value > 0)
                    {
                        // Add the drawing list to the level
                        var viewport = (this.GetOptions().med().GetElement(new ElementId(drawing.met.Value)) as Autodesk.Revit.DB.Viewport);

                        views.Add(this.GetOptions().med().GetElement(viewport.ViewId) as Autodesk.Revit.DB.View);
                    }
                }
            }

            // The loop always runs to the end; found only records whether any view had a level.
            foreach (var view in views)
            {
                if (view.GenLevel == null)
                {
                    // Not a level view element
                    continue;
                }

                found = true;
            }

            return found;
        }

        /// <summary>
        /// Clears mdr and then appends one record per row in List order. If a row has neither a
        /// project-level ExternalId nor a non-blank new name, it shows a message and returns: mdr
        /// keeps only the earlier rows and RefreshRequested is not raised.
        /// </summary>
        public void SaveLevels() // "Next" button
        {
            if (this.RefreshRequested != null)
            {
                this.GetViewModel().Options.mdr.Clear();

                foreach (var row in this.GetViewModel().List)
                {
                    var be = new ExportOptions.aws();

                    // The Revit level integer id.
                    be.mej = row.LevelId;

                    // An index of -1 stores an empty id, the same value as selecting the
                    // placeholder.
                    be.mem = row.DefaultDrawingIndex < 0 ? string.Empty : row.DefaultDrawingList[row.DefaultDrawingIndex].DrawingId;
                    be.men = row.LevelUserType;

                    // The selected entry's elevation, which is null for the unknown entry or when
                    // nothing is selected.
                    be.meo = row.CalbedexLevelIndex < 0 ? (double?)null : row.CalbedexLevelList[row.CalbedexLevelIndex].GetElevation();
                    be.mek = row.CalbedexLevelIndex >= 0 ? row.CalbedexLevelList[row.CalbedexLevelIndex].ExternalId : null;
                    be.mel = row.NewLevelText.Trim();

                    // Example: a row on the unknown entry whose NewLevelText is "  " trims to
                    // empty, so the message is shown and saving stops.
                    if (be.mek == null && string.IsNullOrWhiteSpace(be.mel))
                    {
                        MessageBox.Show(ResourceDecoder.GetString(1125789003));
                        return;
                    }

                    this.GetViewModel().Options.mdr.Add(be);
                }

                // Raised only after every row has been written to mdr.
                this.RefreshRequested();
            }
        }

        /// <summary>
        /// Shared handler for the LevelCombo, ViewCombo and UserTypeCombo of a row, told apart by
        /// the combo's Name; the row is the combo's DataContext.
        /// </summary>
        private void OnComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var row = ((ComboBox)sender).DataContext as MappingViewModel.LevelRow;

            var combo = ((ComboBox)sender);

            var index = combo.SelectedIndex;

            if (combo.Name == "LevelCombo")
            {
                // Acts only when the choice really changed and is valid. FromLevel is the newly
                // chosen entry and ToLevel the one being left.
                if (row.CalbedexLevelIndex != index && index >= 0)
                {
                    var pair = new LevelPairMatcher();

                    pair.FromLevel = row.CalbedexLevelList[index];
                    // The previous entry is read before CalbedexLevelIndex is overwritten further
                    // down.
                    pair.ToLevel = row.CalbedexLevelList[row.CalbedexLevelIndex];

                    // The new entry's user type replaces the row's user type.
                    row.LevelUserType = pair.FromLevel.LevelUserType;

                    row.NotifyChanged(ResourceDecoder.GetString(1125788930));

                    // Drawing lists for the new and the previous project level
                    var newDrawings = new List<DrawingItem>();
                    var oldDrawings = new List<DrawingItem>();

                    if (pair.FromLevel != null)
                    {
                        // New placeholder shared by both lists, so index 0 remains "no drawing" in
                        // each.
                        var placeholder = new DrawingItem()
                        {
                            DrawingId = string.Empty,
                            DefaultDrawingName = ResourceDecoder.GetString(1125789089),
                        };

                        newDrawings.Add(placeholder);
                        oldDrawings.Add(placeholder);

                        var fromDefault = pair.FromLevel.GetDefaultDrawing();
                        string fromDefaultId = fromDefault != null ? fromDefault.DrawingId : null;

                        // Same rule as in LoadLevels: the entry's default drawing is offered only
                        // with an id and a name and when no level list already holds that id.
                        if (!string.IsNullOrEmpty(fromDefaultId))
                        {
                            if (!string.IsNullOrEmpty(pair.FromLevel.GetDefaultDrawing()?.DefaultDrawingName) && !this.GetViewModel().DefaultDrawingList.Values.Any(pair.HasFromDrawing))
                            {
                                newDrawings.Add(pair.FromLevel.GetDefaultDrawing());
                            }
                        }

                        if (!string.IsNullOrEmpty(pair.ToLevel.GetDefaultDrawing()?.DrawingId))
                        {
                            if (!string.IsNullOrEmpty(pair.ToLevel.GetDefaultDrawing()?.DefaultDrawingName) && !this.GetViewModel().DefaultDrawingList.Values.Any(pair.HasToDrawing))
                            {
                                oldDrawings.Add(pair.ToLevel.GetDefaultDrawing());
                            }
                        }

                        // The row's own sheets and drawings go to the new list.
                        newDrawings.AddRange(this.GetViewModel().DefaultDrawingList[row.LevelId]);

                        // Other rows still on the new entry add to newDrawings; those on the old
                        // entry add to oldDrawings. The row itself is excluded here, since its
                        // index still points at the old entry.
                        foreach (var other in this.GetViewModel().List)
                        {
                            if (pair.FromLevel == other.CalbedexLevelList[other.CalbedexLevelIndex] && other != row)
                            {
                                // It's a match
                                newDrawings.AddRange(this.GetViewModel().DefaultDrawingList[other.LevelId]);
                            }
                            else if (pair.ToLevel == other.CalbedexLevelList[other.CalbedexLevelIndex] && other != row)
                            {
                                // It's a match
                                oldDrawings.AddRange(this.GetViewModel().DefaultDrawingList[other.LevelId]);
                            }
                        }
                    }

                    // Updated only now, after both old and new lists have been assembled from the
                    // previous selection.
                    row.CalbedexLevelIndex = index;

                    // Always true here, because the placeholder was added to newDrawings.
                    if (newDrawings.Count > 0)
                    {
                        // Try to find the default drawing
                        row.DefaultDrawingIndex = -1;
                        row.DefaultDrawingList = newDrawings;
                        foreach (var other in this.GetViewModel().List)
                        {
                            if (pair.FromLevel == other.CalbedexLevelList[other.CalbedexLevelIndex] && other != row)
                            {
                                // Rows on the new entry share the same list instance; their index
                                // is reset to 0 only when it is -1 or beyond the list.
                                other.DefaultDrawingList = newDrawings;

                                if (other.DefaultDrawingIndex == -1 || other.DefaultDrawingIndex >= other.DefaultDrawingList.Count)
                                {
                                    other.DefaultDrawingIndex = 0; // Force the update below
                                }
                            }
                            else if (pair.ToLevel == other.CalbedexLevelList[other.CalbedexLevelIndex] && other != row)
                            {
                                // Rows left on the old entry keep their selection by DrawingId.
                                // Example: a selected id at index 3 that sits at index 2 in
                                // oldDrawings moves to 2; if absent, FindIndex gives -1 and the
                                // index becomes 0.
                                var matcher = new DrawingNameMatcher();
                                matcher.MatchName = other.DefaultDrawingIndex >= 0 && other.DefaultDrawingIndex < other.DefaultDrawingList.Count ? other.DefaultDrawingList[other.DefaultDrawingIndex].DrawingId : string.Empty;

                                other.DefaultDrawingList = oldDrawings;

                                other.DefaultDrawingIndex = oldDrawings.FindIndex(matcher.Matches);

                                if (other.DefaultDrawingIndex == -1 || other.DefaultDrawingIndex >= other.DefaultDrawingList.Count)
                                {
                                    other.DefaultDrawingIndex = 0; // Force the update below
                                }
                            }
                        }
                    }
                    row.NotifyChanged(ResourceDecoder.GetString(1125789076));

                    // Selects the new entry's default drawing when it is in the list, otherwise
                    // the placeholder.
                    int fk = row.DefaultDrawingList.FindIndex(pair.IsFromDefault);
                    if (fk >= 0)
                    {
                        row.DefaultDrawingIndex = fk;
                    }
                    else
                    {
                        row.DefaultDrawingIndex = 0;
                    }

                    row.NotifyChanged(ResourceDecoder.GetString(1125789067));
                }

                // After a cleared selection (-1), the index is forced to 0 and the text keeps its
                // old value.
                if (row.CalbedexLevelIndex >= 0)
                {
                    row.CalbedexLevelText = row.CalbedexLevelList[row.CalbedexLevelIndex].Name;
                }
                else
                {
                    row.CalbedexLevelIndex = 0;
                }

                row.NotifyChanged(ResourceDecoder.GetString(1125788990));
                row.NotifyChanged(ResourceDecoder.GetString(1125788968));
            }

            // Applies the chosen drawing index to this row and to rows with the same level index.
            // Rows where either side's selected entry is named like the unknown entry are left
            // out, because the unknown entries are separate per row.
            if (combo.Name == "ViewCombo")
            {
                row.DefaultDrawingIndex = combo.SelectedIndex;

                // If other levels are mapped to the same project level, update them as well.
                foreach (MappingViewModel.LevelRow other in this.GetViewModel().List)
                {
                    if (other.CalbedexLevelIndex == row.CalbedexLevelIndex && other != row && row.CalbedexLevelList[row.CalbedexLevelIndex].Name != ResourceDecoder.GetString(1125789151) && other.CalbedexLevelList[other.CalbedexLevelIndex].Name != ResourceDecoder.GetString(1125789151))
                    {
                        other.DefaultDrawingIndex = combo.SelectedIndex;
                    }
                }
            }

            // The user type is applied only in FM mode; the +1 offset matches LevelUserTypes,
            // which omits the lowest enum value.
            if (this.GetViewModel().IsRevitFM)
            {
                if (combo.Name == "UserTypeCombo") // Level types
                {
                    row.LevelUserType = (LevelUserTypeEnum)(combo.SelectedIndex + 1);
                }
            }
        }

        /// <summary>
        /// Handler for the FM floor, drawing and user type combos. EModeCombo stores the index as
        /// is, including -1 when cleared. Unlike the other handler, ViewCombo here changes only
        /// this row and only in FM mode.
        /// </summary>
        private void OnFloorComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var row = ((ComboBox)sender).DataContext as MappingViewModel.LevelRow;

            var combo = ((ComboBox)sender);

            var index = combo.SelectedIndex;

            if (combo.Name == "EModeCombo")
            {
                row.CalbedexFmFloorIndex = index;
            }

            if (GetViewModel().IsRevitFM)
            {
                if (combo.Name == "ViewCombo")
                {
                    row.DefaultDrawingIndex = combo.SelectedIndex;
                }
            }

            if (this.GetViewModel().IsRevitFM)
            {
                if (combo.Name == "UserTypeCombo") // Level types
                {
                    row.LevelUserType = (LevelUserTypeEnum)(combo.SelectedIndex + 1);
                }
            }
        }

        /// <summary>
        /// Inclusive on both ends. Example: a = 10, e = 0.5: b = 10.5 gives true and b = 10.6 gives
        /// false. A NaN in any argument gives false, because every comparison with it fails.
        /// </summary>
        public static bool IsWithinTolerance(double a, double b, double e)
        {
            double lower = a - e;
            double upper = a + e;

            if (b >= lower)
            {
                if (b <= upper)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Despite the field name, it matches on DrawingId.
        /// </summary>
        private sealed class DrawingNameMatcher
        {
            public string MatchName;

            internal bool Matches(DrawingItem a)
            {
                return (a.DrawingId == this.MatchName);
            }
        }

        /// <summary>
        /// FromLevel is the newly selected entry and ToLevel the previous one. Each filter is built
        /// on first use and cached, and reads the fields through this each time it runs.
        /// </summary>
        private sealed class LevelPairMatcher
        {
            public MappingViewModel.LevelRow.LevelEntry FromLevel;
            public MappingViewModel.LevelRow.LevelEntry ToLevel;

            public Func<DrawingItem, bool> fromFilter;
            public Func<DrawingItem, bool> toFilter;

            internal bool HasFromDrawing(List<DrawingItem> a)
            {
                if (fromFilter == null)
                {
                    fromFilter = item => item.DrawingId == this.FromLevel.GetDefaultDrawing()?.DrawingId;
                }

                return a.Any(fromFilter);
            }

            internal bool HasToDrawing(List<DrawingItem> a)
            {
                if (toFilter == null)
                {
                    toFilter = item => item.DrawingId == this.ToLevel.GetDefaultDrawing()?.DrawingId;
                }

                return a.Any(toFilter);
            }

            /// <summary>
            /// When FromLevel has no default drawing this compares with null, which the
            /// placeholder's empty id does not match.
            /// </summary>
            internal bool IsFromDefault(DrawingItem a)
            {
                return (a.DrawingId == this.FromLevel.GetDefaultDrawing()?.DrawingId);
            }
        }
    }
}
