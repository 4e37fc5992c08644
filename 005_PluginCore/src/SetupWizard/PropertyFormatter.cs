/*
 * A wizard page lets the user pick, per sheet, which viewport to export and how to build each
 * sheet's name from its name and number. Reload clears the list and runs Data.OnLoad on a pool
 * thread, which reads the drawing export settings, builds the items through the dispatcher, and
 * sorts them. Load state is tracked by Data.NextEnabled, which the page forwards to its own
 * NextEnabledChanged event. Continue then writes the chosen viewport ids, file store paths and
 * name format back into ExportOptions before raising OnDrawingMapLoadFinish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using PluginCore.RPC;
using Newtonsoft.Json;

namespace SetupWizard
{
    /// <summary>
    /// Interaction logic for PropertyFormatter.xaml
    /// </summary>
    public sealed partial class PropertyFormatter : UserControl, IExportPage
    {
        public sealed partial class Data : INotifyPropertyChanged
        {
            public sealed class Item : INotifyPropertyChanged
            {
                /// <summary>
                /// Static, so every item shares it; OnLoad assigns it before items are built, and
                /// CalbedexName reads the name format index through it.
                /// </summary>
                public static Data Parent;
                public string SheetId;
                public int ElementId;
                string _Name = null;
                public string Name { get { return _Name; } set { _Name = value; } }
                string _Number = null;
                public string Number { get { return _Number; } set { _Number = value; } }
                /// <summary>
                /// Computed on every read from the shared format index, so
                /// NameFormatSelectionChanged only has to raise a change notification to refresh
                /// it.
                /// </summary>
                public string CalbedexName { get { return CombineNameParts(Name, Number, Parent.NameFormatIndex); } }
                string _LevelName = null;
                /// <summary>
                /// Only LevelName and Discipline raise change notifications when set; the other
                /// setters store silently.
                /// </summary>
                public string LevelName { get { return _LevelName; } set { if (_LevelName != value) { _LevelName = value; OnPropertyChanged(ResourceText.Get(-417508288)); } } }
                string _Discipline = null;
                public string Discipline { get { return _Discipline; } set { if (_Discipline != value) { _Discipline = value; OnPropertyChanged(ResourceText.Get(-417508272)); } } }
                string _SubDiscipline = null;
                public string SubDiscipline { get { return _SubDiscipline; } set { _SubDiscipline = value; } }
                List<ViewPort> _ViewPortList;
                public List<ViewPort> ViewPortList { get { return _ViewPortList; } set { _ViewPortList = value; } }
                int _SelectedViewPortIndex = 0;
                public int SelectedViewPortIndex { get { return _SelectedViewPortIndex; } set { _SelectedViewPortIndex = value; } }
                public event PropertyChangedEventHandler PropertyChanged;

                public void OnPropertyChanged(string prop)
                {
                    System.ComponentModel.PropertyChangedEventHandler le = PropertyChanged;
                    if (le != null)
                        le(this, new PropertyChangedEventArgs(prop));
                }

                public Visibility ViewPortComboVisibility
                {
                    get
                    {
                        // With more than one viewport the combo box shows; otherwise it is Hidden,
                        // which still keeps its layout space.
                        return ViewPortList.Count > 1
                            ? Visibility.Visible
                            : Visibility.Hidden;
                    }
                }

                public Visibility ViewPortTextVisibility
                {
                    get
                    {
                        // The plain text shows only for exactly one viewport, so with zero
                        // viewports both controls are invisible.
                        return ViewPortList.Count != 1
                            ? Visibility.Collapsed
                            : Visibility.Visible;
                    }
                }

                public string ViewPortText
                {
                    get
                    {
                        return ViewPortList.Count > 0
                            ? ViewPortList[SelectedViewPortIndex >= 0 ? SelectedViewPortIndex : 0].Name
                            : String.Empty;
                    }
                }

                string _FileStorePath = null;
                public string FileStorePath { get { return _FileStorePath; } set { _FileStorePath = value; } }

            }

            public sealed class ViewPort
            {
                string _Name;
                public string LevelName;
                public int Id;
                public string Name { get { return _Name; } set { _Name = value; } }
            }

            public ExportOptions Options;

            Boolean _SheetModeOff = true;
            public Boolean SheetModeOff { get { return _SheetModeOff; } }

            NotifyingCollection<Item> _List;
            public NotifyingCollection<Item> List { get { return _List; } set { _List = value; OnPropertyChanged(ResourceText.Get(-417497792)); } }

            /// <summary>
            /// True when either the discipline or the discipline code is neither null nor empty.
            /// </summary>
            public Boolean DisciplineVisible { get { return (Options.CalbedexData.Discipline != String.Empty && (Options.CalbedexData.Discipline != null)) || (Options.CalbedexData.DisciplineCode != String.Empty && (Options.CalbedexData.DisciplineCode != null)); } }
            public Boolean SubDisciplineVisible { get { return Options.CalbedexData.SubDiscipline != String.Empty && (Options.CalbedexData.SubDiscipline != null); } }
            public Boolean FileStoreVisible { get { return false; } }

            public event PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged(string p)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(p));
            }

            private EventHandler _NextEnabledChanged;
            public event EventHandler NextEnabledChanged { add { _NextEnabledChanged += value; } remove { _NextEnabledChanged -= value; } }
            Boolean _NextEnabled = false;
            public Boolean NextEnabled { 
                get 
                { 
                    return _NextEnabled; 
                } 
                set 
                { 
                    // Fires the event on every assignment, even when the value is unchanged.
                    _NextEnabled = value; 
                    if(_NextEnabledChanged != null)
                        _NextEnabledChanged(this, null);
                } 
            }

            private int _NameFormatIndex = 0;
            /// <summary>
            /// Passed as the addMode of CombineNameParts, which handles 0 to 3 and treats anything
            /// else as name only.
            /// </summary>
            public int NameFormatIndex { get { return _NameFormatIndex; } set { _NameFormatIndex = value; OnPropertyChanged(ResourceText.Get(-417507941)); } }
            string[] _NameFormats = { ResourceText.Get(-417500585), ResourceText.Get(-417500248), ResourceText.Get(-417507933), ResourceText.Get(-417507953) };
            public string[] NameFormats { get { return _NameFormats; } }

            private void OnLoadFinished()
            {
                NextEnabled = true;
            }

            public void OnLoad(Object a)
            {
                var task = new StateTask();
                task.Data = this;

                // Stays false while loading, which also keeps NameFormatSelectionChanged from
                // walking the list before it is ready.
                this.NextEnabled = false;
                task.DrawingMap = new Dictionary<String, ViewFragment>();

                // Sheets are indexed by ExternalID; if two sheets share an ID, the later one
                // replaces the earlier.
                var rstuff = Options.GetService().GetDrawingExportSettings(Options.ViewSetName, Options.ViewSetIndex);

                if (rstuff.Sheets != null)
                    foreach(var os in rstuff.Sheets)
                        task.DrawingMap[os.ExternalID] = os;

                Item.Parent = this;
                // Starts from the saved option; Continue writes the value back into
                // Options.NameFormat.
                task.Data.NameFormatIndex = Options.NameFormat;

                task.List = new List<Item>();

                ((Dispatcher)a).Invoke(new System.Windows.Forms.MethodInvoker(task.AddUIItems));

                // Compares b to data, so the order is descending by Name: "A", "B" becomes "B",
                // "A".
                task.List.Sort((data, b) => b.Name.CompareTo(data.Name));
                List = new NotifyingCollection<Item>(task.List);
                OnLoadFinished();
            }

            internal sealed partial class StateTask
            {
                public Data Data;
                public Dictionary<string, ViewFragment> DrawingMap;
                public List<Item> List;
            }
        }

        public event EventHandler NextEnabledChanged;

        public event ExportFinishedHandler OnDrawingMapLoadFinish;

        public PropertyFormatter()
        {
            InitializeComponent();

            SetData(new Data());
            // Forwards with the Data object as sender, not the page.
            GetData().NextEnabledChanged += (sender, e) =>
            {
                if (NextEnabledChanged != null)
                    NextEnabledChanged(sender, e);
            };
        }

        public ExportOptions GetOptions()
        {
            return GetData().Options;
        }

        public ExportOptions Options
        {
            set
            {
                GetData().Options = value;
            }
        }

        #region IExportPage Interface

        public string Title
        {
            get
            {
                return ResourceText.Get(-417507871);
            }
        }

        public Boolean SkipPage
        {
            get
            {
                // The page is skipped unless the whole set is exported and at least one item is
                // not marked for deletion; three items all marked Delete give a count of 0, so it
                // is skipped.
                if (GetData().Options.ExportEntire && GetData().Options.ViewSetData != null)
                    return GetData().Options.ViewSetData.Count(arg => arg.Action != ExportOptions.ExportItem.ActionType.Delete) == 0;
                return true; 
            }
        }

        public Boolean NextEnabled { get { return GetData().NextEnabled; } }

        #endregion

        public Data GetData() { return (Data)this.DataContext; }
        public void SetData(Data dl) { this.DataContext = dl; }
        public void Reload()
        {
            // Clearing the list first means the view is empty until OnLoad assigns the new
            // collection.
            GetData().List = null;
            // The dispatcher is passed as the state object so OnLoad can marshal item creation
            // back to the UI thread.
            System.Threading.ThreadPool.QueueUserWorkItem(GetData().OnLoad, Dispatcher);
        }

        #region Events

        /// <summary>
        /// This is the combo box for choosing the viewport.
        /// </summary>
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Data.Item obj = ((ComboBox)sender).DataContext as Data.Item;
            Int32 selectedIndex = ((ComboBox)sender).SelectedIndex;

            //Validate the UI
            if (obj.SelectedViewPortIndex >= 0 && selectedIndex < 0)
                return;

            // Choosing a viewport also moves the item's level to that viewport's level.
            obj.SelectedViewPortIndex = selectedIndex;

            if (obj.SelectedViewPortIndex >= 0)
                obj.LevelName = obj.ViewPortList[obj.SelectedViewPortIndex].LevelName;
            else
            {
                // Both negative: the index is reset to 0 and a change notification is raised so
                // bound controls re-read it.
                obj.SelectedViewPortIndex = 0;
                obj.OnPropertyChanged(ResourceText.Get(-417507977));
            }
        }

        private void NameFormatSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only acts after loading finished and when a real format was picked; it then notifies
            // every item so bound names are rebuilt.
            if (GetData().NextEnabled && e.AddedItems.Count > 0 && NameFormatCombo.SelectedIndex >= 0)
                foreach (var item in GetData().List)
                    item.OnPropertyChanged(ResourceText.Get(-417508005));
        }

        public void Continue()
        {
            String badName = null;

            // Nothing happens unless a handler is attached to OnDrawingMapLoadFinish.
            if (OnDrawingMapLoadFinish != null)
            {
                // File names are checked before anything is written back; the first name with
                // invalid characters is shown in a message and the method returns, leaving the
                // options unchanged.
                foreach (var name in GetData().Options.ViewSetData.Select(item => item.FileName))
                {
                    badName = name;
                    if (!FileNameHelper.ContainsInvalidCharacters(badName))
                        continue;

                    MessageBox.Show(ResourceText.Get(-417507853) + badName + ResourceText.Get(-417507880), ResourceText.Get(-417508071));
                    return;
                }

                // Both maps are keyed by ElementId, so when items share an id the last one in the
                // list wins.
                var viewports = new Dictionary<int, int>();
                var paths = new Dictionary<int, string>();
                foreach (var item in GetData().List)
                {
                    // Math.Max turns an index of -1 into 0, so the first viewport is used.
                    viewports[item.ElementId] = item.ViewPortList[Math.Max(0, item.SelectedViewPortIndex)].Id;
                    paths[item.ElementId] = item.FileStorePath;
                }

                foreach (var item in GetData().Options.ViewSetData)
                {
                    // Only view set entries whose element appears in the list are updated; others
                    // keep their current viewport and path.
                    if (viewports.ContainsKey(item.ElementId))
                    {
                        // A viewport id of 0 or less is stored as null.
                        item.Viewport = viewports[item.ElementId] > 0 ? (Int32?)viewports[item.ElementId] : null;
                        item.FileStorePath = paths[item.ElementId];
                    }
                }

                GetData().Options.NameFormat = GetData().NameFormatIndex;
                // Raised only after the viewports, paths and name format have been written to the
                // options.
                OnDrawingMapLoadFinish();
            }
        }

        #endregion

        #region Name Upload

        public static String CombineNameParts(String name, String number, Int32 addMode)
        {
            // With no number the name is returned whatever the mode.
            if (number == null)
                return name;

            // Example: name "Plan", number "A101", mode 2 gives "A101", the separator text, then
            // "Plan"; mode 3 reverses the order, and mode 1 gives "A101" alone.
            switch (addMode)
            {
                case 0: //Name
                    return name;
                case 1: //#
                    return number;
                case 2: //# + Name
                    return number + ResourceText.Get(-417504238) + name;
                case 3: //Name + #
                    return name + ResourceText.Get(-417504238) + number;
            }
            // Any mode other than 0 to 3 also falls back to the name.
            return name;
        }

        #endregion
    }
}
