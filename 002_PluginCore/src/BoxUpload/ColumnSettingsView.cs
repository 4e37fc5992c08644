using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;

namespace BoxUpload
{
    public sealed partial class ColumnSettingsView : UserControl, IPackageSelectorView
    {
        private List<DataGridColumn> columns;
        private List<ComboBox> comboBoxes = new List<ComboBox>();
        private List<ComboBox> activeComboBoxes = new List<ComboBox>();
        private List<PackageSelectorViewModel.ListItem> PageEntries = new List<PackageSelectorViewModel.ListItem>();
        private string pendingMessage = string.Empty;
        private bool hasChanges;
        private bool isReady;
        private int errorCount;
        private ProgressCallback onCompleted;

        /// <summary>
        /// The page's file-name combo box ("DropdownValue") and the title saved for it; the loader
        /// selects that title once the rows are in.
        /// </summary>
        public static ComboBox ActiveComboBox;
        public static string SelectedTitle;

        public ColumnSettingsView()
        {
            InitializeComponent();
            SetViewModel(new PackageSelectorViewModel());
            // A finished load (raised on the loading thread) rebuilds the grid's columns; a change
            // of NextEnabled (posted by the view model) is this page's state change, after which
            // the wizard reads NextEnabled again, as the other pages' view models do.
            GetViewModel().AddCloseHandler(OnDispatcherRefresh);
            GetViewModel().AddRefreshHandler((sender, e) => StateChanged?.Invoke(sender, e));
        }

        public event EventHandler StateChanged;

        public PackageSelectorViewModel GetViewModel()
        {
            return (PackageSelectorViewModel)DataContext;
        }

        public void SetViewModel(PackageSelectorViewModel viewModel)
        {
            DataContext = viewModel;
        }

        public UploadSession GetOptions()
        {
            return GetViewModel().Options;
        }

        public UploadSession Options
        {
            set { GetViewModel().Options = value; }
        }

        public string Title => StringTable.Get(-417497122);

        public bool NextEnabled => GetViewModel().NextEnabled;

        /// <summary>
        /// Shown only when the box settings read on the building page have a box page (the summary
        /// page counts the box page active by the same flag).
        /// </summary>
        public bool SkipPage => GetOptions().CadOptions == null || !GetOptions().CadOptions.HasBoxPage;

        public event ProgressCallback Completed
        {
            add { onCompleted += value; }
            remove { onCompleted -= value; }
        }

        void IWizardPage.Activate()
        {
            HandleUploadClick();
        }

        /// <summary>
        /// Entering the page reloads the files and columns from the box on a pool thread, for the
        /// document's file name (the upload title's stem); the header combo boxes are collected
        /// again as the new rows load, and the file-name combo, loaded once with the page, is kept.
        /// </summary>
        void IWizardPage.Deactivate()
        {
            GetViewModel().FilePath = ModelExporter.GetDocumentFileName(GetOptions().GetDocument());
            GetViewModel().List = null;
            comboBoxes.Clear();
            if (ActiveComboBox != null)
            {
                comboBoxes.Add(ActiveComboBox);
            }
            isReady = false;
            if (GetOptions().LoadedOptions.ContainsKey("DropdownValue"))
            {
                SelectedTitle = GetOptions().LoadedOptions["DropdownValue"];
            }
            System.Threading.ThreadPool.QueueUserWorkItem(GetViewModel().StartUpload, Dispatcher);
        }

        /// <summary>
        /// The existing columns are restored before they are built again, so a refresh never stacks
        /// a second set of columns on the first.
        /// </summary>
        private void RefreshColumns()
        {
            RestoreColumns();
            BuildColumns();
        }

        private void BuildColumns()
        {
            if (GetViewModel().PririLorColumns != null)
            {
                // The list is created on first use only, so later builds append to it and rely on
                // RestoreColumns for clearing.
                if (columns == null)
                {
                    columns = new List<DataGridColumn>();
                }
                var dataGridHeaderStyle = PagesGrid.FindResource("pririLorColumnHeaderStyle") as Style;
                // The fixed columns are added before the metadata columns, so their order on
                // screen is selection, name, action, then one column per PririLorColumns entry in
                // list order.
                if (GetViewModel().HasModelFiles)
                {
                    var selectionColumn = ColumnFactory.CreateTextColumn(StringResolver.Decode(344074823), 50, StringResolver.Decode(344074823), dataGridHeaderStyle);
                    PagesGrid.Columns.Add(selectionColumn);
                    columns.Add(selectionColumn);
                }

                var nameColumn = ColumnFactory.CreateTextColumn(StringResolver.Decode(344077263), 50, StringResolver.Decode(344074865), dataGridHeaderStyle);
                PagesGrid.Columns.Add(nameColumn);
                columns.Add(nameColumn);

                if (GetViewModel().ShowActionColumn)
                {
                    var iconColumn = ColumnFactory.CreateSelectorColumn();
                    PagesGrid.Columns.Add(iconColumn);
                    columns.Add(iconColumn);
                }

                foreach (var column in GetViewModel().PririLorColumns)
                {
                    var gridColumn = CreateColumn(column);
                    PagesGrid.Columns.Add(gridColumn);
                    columns.Add(gridColumn);
                }
            }
        }

        private DataGridColumn CreateColumn(PririLorColumn column)
        {
            // Single throws when no property or more than one property has this master ID, so
            // every PririLorColumns entry must match exactly one entry in Properties.
            var property = GetViewModel().Properties.Single(p => p.PropertyDefinitionMasterID == column.PropertyDefinitionMasterID);
            // The position in Properties, not the master ID, is passed to the factory as the
            // column's index, so Properties must keep its order while the grid shows these
            // columns.
            var index = GetViewModel().Properties.IndexOf(property);
            switch (column.ValueType)
            {
                case PropertyTypeEnum.Text:
                case PropertyTypeEnum.Note:
                    return ColumnFactory.CreatePririLorColumn(column, index, OnComboBoxLoaded, OnComboBoxSelectionChanged);
                case PropertyTypeEnum.Date:
                case PropertyTypeEnum.DateTime:
                    return ColumnFactory.CreateDatePickerColumn(column, index, OnComboBoxLoaded, OnComboBoxSelectionChanged);
                case PropertyTypeEnum.Enum:
                    return ColumnFactory.CreateComboBoxColumn(column, index, OnComboBoxLoaded, OnComboBoxSelectionChanged);
            }
            // Value types outside Text, Note, Date, DateTime and Enum give null, and BuildColumns adds
            // that null to the grid and to the column list unchanged.
            return null;
        }

        public static class FolderPathHelper
        {
            public static string GetFolderPath(int? folderId, List<PririLorFolder> folders)
            {
                if (!folderId.HasValue)
                {
                    return string.Empty;
                }
                // First throws when no folder has this ID, so a set ID must be present in the
                // folder list. A missing ID gives an empty path.
                return GetFolderPath(folders.First(f => f.ID == folderId), folders);
            }

            public static string GetFolderPath(PririLorFolder folder, IEnumerable<PririLorFolder> folders)
            {
                var names = GetAncestorNames(folder, folders);
                // The names come back leaf first, so they are reversed to read root first. For a
                // chain of A, then B under A, then C under B, the list for C is C, B, A and the
                // joined path is A, B, C.
                names.Reverse();
                return string.Join(StringResolver.Decode(344073795), names);
            }

            /// <summary>
            /// The recursion ends only at a folder with no parent. A parent ID that is absent from
            /// the list makes First throw, and a cycle of parent IDs never ends.
            /// </summary>
            private static List<string> GetAncestorNames(PririLorFolder folder, IEnumerable<PririLorFolder> folders)
            {
                var names = new List<string>();
                names.Add(folder.Name);
                if (!folder.ParentID.HasValue)
                {
                    return names;
                }
                var parent = folders.First(f => f.ID == folder.ParentID);
                names.AddRange(GetAncestorNames(parent, folders));
                return names;
            }
        }

        public sealed partial class PackageSelectorViewModel : INotifyPropertyChanged
        {
            private PropertyChangedEventHandler propertyChanged;
            private EventHandler refreshRequested;
            private EventHandler closeRequested;
            private bool isLoaded;
            private UploadSession currentFile;
            public string FilePath;
            private NotifyingCollection<ListItem> items;
            private List<ColumnRecord> columnRecords;
            private ColumnRecord selectedColumn;
            public bool HasModelFiles;
            public bool ShowActionColumn;
            private bool isBusy;
            private bool isDirty;
            private bool isInitializing;
            public List<PririLorFolder> Folders;
            public List<PririLorColumn> PririLorColumns;
            public List<PririLorProperty> Properties;
            public TypeNameBinder Settings;
            /// <summary>
            /// The operation is created when the view model is constructed, so it is tied to the
            /// synchronization context of the constructing thread.
            /// </summary>
            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);
            /// <summary>
            /// Minus one means no combo box item is selected.
            /// </summary>
            private int comboBoxSelectedIndex = -1;
            private List<string> comboBoxItems = new List<string>();
            private List<string> errorMessages = new List<string>();
            private string filterText = string.Empty;

            public PackageSelectorViewModel()
            {
            }

            private void RaisePropertyChanged(string propertyName)
            {
                // The handler is null when no one has subscribed, so the event is raised only when
                // it has subscribers.
                if (propertyChanged != null)
                {
                    propertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged
            {
                add { propertyChanged += value; }
                remove { propertyChanged -= value; }
            }

            public void AddRefreshHandler(EventHandler handler)
            {
                refreshRequested += handler;
            }

            public void RemoveRefreshHandler(EventHandler handler)
            {
                refreshRequested -= handler;
            }

            public void AddCloseHandler(EventHandler handler)
            {
                closeRequested += handler;
            }
        }
    }
}
