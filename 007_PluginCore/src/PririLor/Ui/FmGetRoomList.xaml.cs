/*
 * Lets the user pair system attributes fetched over RPC with Revit room parameters, as one page of
 * a wizard. The page keeps a MappingViewModel as its DataContext; StartBackgroundLoad, also run by
 * CommitPage, queues RunBackgroundLoad on the thread pool, which sends the loading back to the UI
 * dispatcher. The load builds one row per attribute and preselects parameters from mappings
 * already stored for the project. Changes to NextEnabled are posted to raise nextRequested, which
 * the page forwards as PageChanged. ShowPage calls CommitMappings, which writes the chosen pairs
 * into settings.RoomMappings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using CalbedexBIM;
using PluginCore.RPC;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace PririLor.Ui
{
    public sealed partial class ParameterMappingPage : UserControl, IWizardPage
    {
        /// <summary>
        /// Backing delegate for AddPropertyChanged and RemovePropertyChanged; NotifyPropertyChanged
        /// invokes it with this page as sender.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        public RequestHeaderFilter Frame;
        private readonly AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

        public ParameterMappingPage()
        {
            InitializeComponent();
            // The view model is built on the UI thread, so the AsyncOperation it creates captures
            // that thread's context for later posts; the next line subscribes the page to it.
            DataContext = new MappingViewModel();

            ((MappingViewModel) DataContext).AddNextRequested(ViewModel_OnNextRequested);
        }

        /// <summary>
        /// Forwards the view model's next-request as PageChanged; InvokeNextEnabledChanged passes
        /// null for both sender and args.
        /// </summary>
        private void ViewModel_OnNextRequested(object sender, EventArgs e) => PageChanged?.Invoke(sender, e);

        /// <summary>
        /// Returns the view model's settings field, which stays null until Options is assigned.
        /// </summary>
        public UiOptions GetSettings() => GetViewModel().settings;

        public UiOptions Options
        {
            // Must be set before StartBackgroundLoad or any FmUpdateAreas access, since both
            // dereference settings.
            set => ((MappingViewModel) DataContext).settings = value;
        }

        public string Title => Localization.Lang._16cdcbcb84324ee7bec37b1df4871bf0.Localize();

        private void NotifyPropertyChanged(string propName) => propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));

        public void AddPropertyChanged(PropertyChangedEventHandler handler) => propertyChanged += handler;

        public void RemovePropertyChanged(PropertyChangedEventHandler handler) => propertyChanged -= handler;

        public MappingViewModel GetViewModel() => (MappingViewModel) DataContext;

        public void SetViewModel(MappingViewModel vm) => DataContext = vm;

        public bool NextEnabled => ((MappingViewModel) DataContext).NextEnabled;

        /// <summary>
        /// SkipPage is true exactly when CanSkipPageWhenCreating is false.
        /// </summary>
        public bool SkipPage => !GetSettings().CanSkipPageWhenCreating;

        private void view_PropertyChanged(object sender, PropertyChangedEventArgs e) { }


        public void StartBackgroundLoad()
        {
            // The Dispatcher travels as the work-item state so RunBackgroundLoad can invoke the
            // loading on the UI thread.
            ThreadPool.QueueUserWorkItem(((MappingViewModel) DataContext).RunBackgroundLoad, Dispatcher);
        }

        void IWizardPage.CommitPage() => StartBackgroundLoad();

        public event CompletionHandler ResetRequested;

        public event EventHandler PageChanged;

        public void CommitMappings()
        {
            // With no ResetRequested subscriber, RoomMappings is left as it was and nothing is
            // raised.
            if (ResetRequested != null)
            {
                ((MappingViewModel) DataContext).settings.RoomMappings.Clear();
                foreach (var map in ((MappingViewModel) DataContext).CalbedexList)
                {
                    // Rows with no parameter chosen, including the blank entry that
                    // RevitCombo_SelectionChanged turns into null, are left out.
                    if (map.SelectedParameter == null)
                        continue;
                    // Each stored pair is the attribute's MatchName first and the Revit parameter
                    // name second.
                    var t = new Tuple<string, string>(map.Object.MatchName, map.SelectedParameter);

                    ((MappingViewModel) DataContext).settings.RoomMappings.Add(t);
                }

                // Raised only after RoomMappings has been fully rebuilt.
                ResetRequested();
            }
        }

        void IWizardPage.ShowPage() => CommitMappings();

        private void RevitCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each combo's DataContext is the row it belongs to.
            var r = ((ComboBox) sender).DataContext as MappingViewModel.MappingRow;
            var c = (ComboBox) sender;
            r.SelectedParameter = c.SelectedItem as string;
            // The empty string is the blank choice added in FmViewRooms_Internal; storing null
            // makes CommitMappings skip the row.
            if (r.SelectedParameter == string.Empty) r.SelectedParameter = null;
        }

        public sealed class MappingViewModel : INotifyPropertyChanged
        {
            private NotifyingCollection<MappingRow> calbedexList;
            /// <summary>
            /// Created with the view model, capturing the current synchronization context so Post
            /// runs callbacks there rather than on the thread that set the value.
            /// </summary>
            private readonly AsyncOperation async = AsyncOperationManager.CreateOperation(null);
            private EventHandler nextRequested;

            public NotifyingCollection<MappingRow> CalbedexList
            {
                get => calbedexList;
                set
                {
                    calbedexList = value;
                    OnNotifyPropertyChanged("CalbedexList");
                }
            }

            private void OnNotifyPropertyChanged(string propName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
            public event PropertyChangedEventHandler PropertyChanged;

            public UiOptions settings;

            /// <summary>
            /// The setter raises change notices under two names, FmUpdateAreas and UpdateMappings.
            /// </summary>
            public bool FmUpdateAreas
            {
                get => settings.FmUpdateAreas;
                set
                {
                    settings.FmUpdateAreas = value;
                    OnNotifyPropertyChanged("FmUpdateAreas");
                    OnNotifyPropertyChanged("UpdateMappings");
                }
            }

            public void AddNextRequested(EventHandler handler) => nextRequested += handler;

            public void RemoveNextRequested(EventHandler handler) => nextRequested -= handler;

            private bool nextEnabled;

            public bool NextEnabled
            {
                get => nextEnabled;
                set
                {
                    // Only a real change raises the notice and posts a next-request, so setting
                    // the same value twice is silent.
                    if (nextEnabled != value)
                    {
                        nextEnabled = value;
                        OnNotifyPropertyChanged("NextEnabled");
                        // Posted rather than called directly, so nextRequested fires
                        // asynchronously on the captured context even when RunBackgroundLoad sets
                        // the value from a pool thread.
                        async.Post(o => InvokeNextEnabledChanged(), null);
                    }
                }
            }

            public void RunBackgroundLoad(object o)
            {
                // Runs on a thread-pool thread (queued by StartBackgroundLoad). Next is disabled
                // for the whole load and re-enabled only after the synchronous Dispatcher.Invoke
                // returns without an exception, so the Revit and RPC calls in FmViewRooms_Internal
                // run on the UI thread; a failed load leaves Next disabled.
                NextEnabled = false;
                try
                {
                    ((Dispatcher) o).Invoke((MethodInvoker) FmViewRooms_Internal);
                }
                catch (Exception)
                {
                    return;
                }
                NextEnabled = true;
            }

            private void InvokeNextEnabledChanged()
            {
                if (nextRequested != null)
                    nextRequested(null, null);
            }

            private void FmViewRooms_Internal()
            {
                // Starts empty so a failed RPC fetch, swallowed below, just means no rows get a
                // preselection.
                var mappings = new List<RevitFmRoomMapping>();
                try
                {
                    mappings = settings.GetRPCCore().GetRoomMappings(settings.ProjectGuid);
                }
                catch (Exception) {}

                var provider = new MappingDataProvider();
                // The parameter pairs are stored on settings as a side effect of the load.
                settings.RoomParameterPairs = provider.GetRoomParameterPairs(settings.GetRoomCategory()).ToList();
                var parameterNames = provider.GetRoomParameters(settings.GetRoomCategory()).Select(x => x.Definition.Name).ToList();
                // Adds a blank choice; the default ordering puts it first, so names "Name" and
                // "Area" become "", "Area", "Name".
                parameterNames.Add(string.Empty);
                // One list instance is shared by every row as its choice list.
                var revitList = parameterNames.OrderBy(x => x).ToList();

                var attributes = settings.GetRPCCore().GetRPC_SystemAttributes().ToList();
                // Assigning through the property raises CalbedexList, so a second load replaces
                // all rows and earlier selections.
                CalbedexList = new NotifyingCollection<MappingRow>(attributes.Select(x => new MappingRow { Name = x.Name, Object = x, RevitList = revitList }).ToList());

                foreach (var r in CalbedexList)
                {
                    if (mappings.Any(x => x.CalbedexFmMatchName == r.Object.MatchName))
                    {
                        // Uses the first stored mapping with this MatchName; its parameter name is
                        // kept only if it is in revitList, otherwise the selection is null.
                        r.SelectedParameter = revitList.FirstOrDefault(x => x == mappings.FirstOrDefault(m => m.CalbedexFmMatchName == r.Object.MatchName).RevitParameterName);
                    }
                }
            }

            /// <summary>
            /// Only RevitList raises a change notice; setting Name, Object, SelectedParameter or
            /// SelectedIndex notifies no binding.
            /// </summary>
            public sealed class MappingRow : INotifyPropertyChanged
            {
                private string name;
                private RPC_SystemAttribute obj;
                private string selectedParameter;
                private int selectedIndex;
                private List<string> revitList;

                public void RaisePropertyChanged(string propName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
                public event PropertyChangedEventHandler PropertyChanged;

                public string Name
                {
                    get => name;
                    set => name = value;
                }

                public RPC_SystemAttribute Object
                {
                    get => obj;
                    set => obj = value;
                }

                public string SelectedParameter
                {
                    get => selectedParameter;
                    set => selectedParameter = value;
                }

                public int SelectedIndex
                {
                    get => selectedIndex;
                    set => selectedIndex = value;
                }

                public List<string> RevitList
                {
                    get => revitList;
                    set
                    {
                        revitList = value;
                        RaisePropertyChanged("RevitList");
                    }
                }
            }
        }
    }
}
