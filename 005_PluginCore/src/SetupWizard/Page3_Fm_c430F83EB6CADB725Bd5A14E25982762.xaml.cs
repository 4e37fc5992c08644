/*
 * Lets the user map each system attribute to one Revit room parameter on a WPF setup wizard page,
 * then writes the chosen pairs into the shared export options. QueueLoad sends the load to a
 * thread-pool thread, which runs it synchronously on the page's dispatcher. The load builds one
 * row per system attribute and preselects the parameter saved in any earlier mapping. Changes to
 * NextEnabled reach the page as NextRequested, through an AsyncOperation post and the view model's
 * refresh event. Combo box changes update each row's SelectedParameter, and CommitMappings turns
 * the mapped rows into tuples in options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Forms;
using PluginCore.RPC;
using ComboBox = System.Windows.Controls.ComboBox;
using UserControl = System.Windows.Controls.UserControl;

namespace SetupWizard
{
    public sealed partial class ParameterMappingPage : UserControl, IWizardPage
    {
        /// <summary>
        /// Holds the export options and the list of mapping rows, and tracks whether the page may
        /// advance; options must be assigned before a load runs, since LoadMappings dereferences
        /// it.
        /// </summary>
        public sealed class MappingViewModel : INotifyPropertyChanged
        {
            /// <summary>
            /// One attribute row; SelectedParameter null means the attribute stays unmapped, and
            /// only RevitList raises a change notification.
            /// </summary>
            public sealed class ParameterMappingItem : INotifyPropertyChanged
            {
                public event PropertyChangedEventHandler PropertyChanged;

                public void RaisePropertyChanged(string propertyName)
                {
                    PropertyChangedEventHandler handler = PropertyChanged;
                    if (handler != null)
                    {
                        handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
                    }
                }

                private string name;

                public string Name
                {
                    get
                    {
                        return name;
                    }
                    set
                    {
                        name = value;
                    }
                }

                private RPC_SystemAttribute systemAttribute;
                public RPC_SystemAttribute Object
                {
                    get
                    {
                        return systemAttribute;
                    }

                    set
                    {
                        systemAttribute = value;
                    }
                }

                private string selectedParameter;
                public string SelectedParameter
                {
                    get
                    {
                        return selectedParameter;
                    }

                    set
                    {
                        selectedParameter = value;
                    }
                }

                private int selectedIndex;
                public int SelectedIndex
                {
                    get
                    {
                        return selectedIndex;
                    }

                    set
                    {
                        selectedIndex = value;
                    }
                }

                private List<string> revitList;
                public List<string> RevitList
                {
                    get
                    {
                        return revitList;
                    }

                    set
                    {
                        // LoadMappings gives every row the same list instance, so changing it for
                        // one row changes it for all.
                        revitList = value;
                        RaisePropertyChanged("RevitList");
                    }
                }
            }

            /// <summary>
            /// The whole collection is replaced on each load, so the notification is what makes
            /// bound views pick up the new rows.
            /// </summary>
            public NotifyingCollection<ParameterMappingItem> CalbedexList
            {
                get
                {
                    return calbedexList;
                }
                set
                {
                    calbedexList = value;
                    OnPropertyChanged("CalbedexList");
                }
            }

            private NotifyingCollection<ParameterMappingItem> calbedexList;

            public ExportOptions options;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Lock-free subscribe: combines with the snapshot and retries the compare-exchange
            /// until no other thread changed the field in between.
            /// </summary>
            public void AddRefreshHandler(EventHandler handler)
            {
                EventHandler current = refreshRequested;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
                    current = Interlocked.CompareExchange(ref refreshRequested, combined, previous);
                } while (current != previous);
            }

            /// <summary>
            /// Same retry loop as AddRefreshHandler; Delegate.Remove drops the last matching
            /// occurrence, or leaves the list unchanged if the handler is absent.
            /// </summary>
            public void RemoveRefreshHandler(EventHandler handler)
            {
                EventHandler current = refreshRequested;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
                    current = Interlocked.CompareExchange(ref refreshRequested, remaining, previous);
                } while (current != previous);
            }

            private void OnPropertyChanged(string propertyName)
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            /// <summary>
            /// Writes straight through to options and notifies both this property and Options.
            /// </summary>
            public bool FmUpdateAreas
            {
                get
                {
                    return options.mwv;
                }
                set
                {
                    options.mwv = value;
                    OnPropertyChanged("FmUpdateAreas");
                    OnPropertyChanged("Options");
                }
            }

            private EventHandler refreshRequested;

            public bool NextEnabled
            {
                get
                {
                    return nextEnabled;
                }
                set
                {
                    // Setting the same value again raises nothing and posts nothing.
                    if (nextEnabled == value)
                    {
                        return;
                    }
                    nextEnabled = value;
                    OnPropertyChanged("NextEnabled");
                    // Posts rather than calls, so the refresh event runs on the context captured
                    // by asyncOperation, not on the thread-pool thread doing the load.
                    asyncOperation.Post(SetNextEnabled, null);
                }
            }

            private bool nextEnabled;

            /// <summary>
            /// Created with the view model, so it captures the synchronization context current at
            /// that moment.
            /// </summary>
            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

            /// <summary>
            /// Runs on a thread-pool thread; the loading itself is marshalled onto the UI
            /// dispatcher because it replaces a bound collection. NextEnabled stays false for the
            /// whole synchronous Invoke, so Next cannot be pressed while mappings load, and after a
            /// failed load.
            /// </summary>
            public void RunLoadOnDispatcher(object state)
            {
                NextEnabled = false;
                try
                {
                    ((System.Windows.Threading.Dispatcher)state).Invoke(new MethodInvoker(LoadMappings));
                }
                catch (Exception)
                {
                    // Swallowing here stops a load failure from escaping as an unhandled
                    // thread-pool exception.
                    return;
                }
                NextEnabled = true;
            }

            private void SetNextEnabled(object state)
            {
                // Raised with null sender and args; the page constructor's handler forwards them
                // unchanged as NextRequested.
                EventHandler evNextEnabledChanged = refreshRequested;
                evNextEnabledChanged?.Invoke(null, null);
            }

            private void LoadMappings()
            {
                var mappings = new List<RevitFmRoomMapping>();
                // If the saved mappings can't be read, the list stays empty, so the page loads
                // with nothing preselected.
                try
                {
                    mappings = options.mxx().GetRoomMappings(options.mvw);
                }
                catch
                {
                }

                var exporter = new RoomAreaExporter();

                var roomLevels = exporter.GetRoomIdLevelPairs(options.mxv());
                // Materialised into options here, so later wizard steps can read the room and
                // level pairs without querying again.
                options.mwy = roomLevels.ToList();

                var calbedexParams = exporter.GetRoomParameters(options.mxv()).Select(i => i.Definition.Name).ToList();
                // The empty entry is the "no mapping" choice; sorting puts it first, e.g. Name and
                // Area become "", Area, Name.
                calbedexParams.Add(string.Empty);
                var revitList = calbedexParams.OrderBy(s => s).ToList();

                var revitAttributes = options.mxx().GetSystemAttributes().ToList();
                // One row per system attribute, each holding the attribute itself in Object for
                // its MatchName at commit time.
                CalbedexList = new NotifyingCollection<ParameterMappingItem>(revitAttributes
                    .Select(i => new ParameterMappingItem { Name = i.Name, Object = i, RevitList = revitList })
                    .ToList());
                foreach (var attribute in CalbedexList)
                {
                    // The Any check ensures that the FirstOrDefault below finds a mapping, so
                    // reading RevitParameterName cannot hit null.
                    if (!mappings.Any(m => m.CalbedexFmMatchName == attribute.Object.MatchName))
                    {
                        continue;
                    }
                    // With duplicate saved mappings the first wins; if the saved parameter is no
                    // longer in revitList, the result is null and the row starts unmapped.
                    attribute.SelectedParameter = revitList.FirstOrDefault(p => p == mappings.FirstOrDefault(m =>
                        m.CalbedexFmMatchName == attribute.Object.MatchName).RevitParameterName);
                }
            }
        }

        /// <summary>
        /// The page's own change event, changed only through the lock-free add and remove methods
        /// below.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;

        public PluginRequestBuilder Navigator;

        private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

        /// <summary>
        /// The view model lives in DataContext, and GetViewModel casts it back, so any other
        /// DataContext makes every accessor throw InvalidCastException.
        /// </summary>
        public void SetViewModel(MappingViewModel dataContext) => DataContext = dataContext;

        public MappingViewModel GetViewModel() => (MappingViewModel)DataContext;

        public ExportOptions GetOptions() => GetViewModel().options;

        /// <summary>
        /// Write-only; it replaces the options object on the current view model, which the next
        /// load and commit then use.
        /// </summary>
        public ExportOptions Options
        {
            set
            {
                GetViewModel().options = value;
            }
        }

        public string Title => "Calbedex Stamdata";

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = propertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void AddPropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            PropertyChangedEventHandler current = propertyChanged;
            PropertyChangedEventHandler previous;
            do
            {
                previous = current;
                PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref propertyChanged, combined, previous);
            } while (current != previous);
        }

        public void RemovePropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            PropertyChangedEventHandler current = propertyChanged;
            PropertyChangedEventHandler previous;
            do
            {
                previous = current;
                PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref propertyChanged, remaining, previous);
            } while (current != previous);
        }

        private void Page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public ParameterMappingPage()
        {
            InitializeComponent();
            // The view model must exist before the refresh handler is attached, and the handler
            // reads NextRequested only when it fires, so later subscribers still receive it.
            SetViewModel(new MappingViewModel());
            GetViewModel().AddRefreshHandler((sender, args) =>
            {
                NextRequested?.Invoke(sender, args);
            });
        }

        public event VoidCallback PageCompleted;

        public event EventHandler NextRequested;

        public void QueueLoad()
        {
            // The page's Dispatcher is passed as state; RunLoadOnDispatcher needs it to marshal
            // the load back onto the UI thread.
            ThreadPool.QueueUserWorkItem(GetViewModel().RunLoadOnDispatcher, Dispatcher);
        }

        public bool NextEnabled => GetViewModel().NextEnabled;

        /// <summary>
        /// The page is skipped whenever options.mwr is false.
        /// </summary>
        public bool SkipPage => !GetOptions().mwr;

        public void CommitMappings()
        {
            // Without a PageCompleted subscriber nothing is written, and options.mwx keeps its
            // earlier contents.
            if (PageCompleted != null)
            {
                // Cleared first, so a second commit replaces the earlier pairs instead of adding
                // duplicates.
                GetViewModel().options.mwx.Clear();
                foreach (var attribute in GetViewModel().CalbedexList)
                {
                    // Null marks an unmapped row, either never chosen or set to the empty entry in
                    // the combo box.
                    if (attribute.SelectedParameter == null)
                    {
                        continue;
                    }

                    // Pairs are (attribute MatchName, Revit parameter name), the same two keys
                    // LoadMappings matches on when it preselects.
                    var calbedexRevitPair = new Tuple<string, string>(attribute.Object.MatchName, attribute.SelectedParameter);
                    GetViewModel().options.mwx.Add(calbedexRevitPair);
                }
                PageCompleted();
            }
        }
        #region comboBox

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each combo box's DataContext is the row it was generated for, so the selection goes
            // to that row.
            MappingViewModel.ParameterMappingItem attribute = ((ComboBox)sender).DataContext as MappingViewModel.ParameterMappingItem;
            var combo = (ComboBox)sender;
            attribute.SelectedParameter = combo.SelectedItem as string;
            // Picking the empty entry is stored as null, so CommitMappings skips that attribute.
            if (attribute.SelectedParameter == string.Empty)
            {
                attribute.SelectedParameter = null;
            }
        }
        #endregion
    }
}
