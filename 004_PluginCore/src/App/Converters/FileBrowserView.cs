/*
 * Links a data grid, folder combo boxes and a browse button to handlers that mirror the grid's
 * selection into SelectedItems and apply a folder chosen in a dialog to the selected NewToBox
 * rows. ConnectGrid must run before any selection event, because the selection handler reads the
 * grid kept in nap. FolderPathBuilder joins a folder's ParentID chain into one path string, and
 * FileTable holds file, folder, column and property state with change notification.
 */
namespace App.Converters {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using System.Windows.Threading;

    public sealed partial class FileBrowserView : UserControl, IWizardPage
    {
        /// <summary>
        /// The grid is kept in nap so OnGridSelectionChanged can read its SelectedItems later;
        /// TargetUpdated fires only for bindings that set NotifyOnTargetUpdated.
        /// </summary>
        private void ConnectGrid(DataGrid grid)
        {
            this.nap = grid;
            this.nap.TargetUpdated += new EventHandler<DataTransferEventArgs>(this.RestoreComboSelections);
            this.nap.SelectionChanged += new SelectionChangedEventHandler(this.OnGridSelectionChanged);
        }

        private void ConnectFolderComboBox(ComboBox comboBox)
        {
            comboBox.Loaded += new RoutedEventHandler(this.nbe);
            comboBox.SelectionChanged += new SelectionChangedEventHandler(this.nbg);
        }

        private void ConnectBrowseButton(Button button)
        {
            button.Click += new RoutedEventHandler(this.OnBrowseFolderClick);
        }

        private void OnGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FileTable.FileItemViewModel item;
            // SelectionChanged bubbles, so changes from selectors inside the rows, such as the
            // folder combo boxes, also arrive here; comparing OriginalSource with sender keeps
            // only the grid's own changes.
            if (e.OriginalSource == sender)
            {
                IList selected = this.nap.SelectedItems;
                // Rebuilt in full each time instead of patched from AddedItems and RemovedItems,
                // so it always matches the grid's whole selection.
                this.SelectedItems.Clear();
                foreach (object selectedItem in selected)
                {
                    item = selectedItem as FileTable.FileItemViewModel;
                    this.SelectedItems.Add(item);
                }
            }
        }

        private void OnBrowseFolderClick(object sender, RoutedEventArgs e)
        {
            FolderPickerDialog dialog = new FolderPickerDialog(this.nas().Folders);
            DialogService.khv().kic(dialog, null, null);
            // Rows get the new FolderId and Path only when miv() returns a folder, and rows not
            // flagged NewToBox keep their current values.
            if (dialog.miv() != null)
            {
                string path = dialog.mjd();
                int? folderId = dialog.miv()?.ID;
                foreach (FileTable.FileItemViewModel item in this.SelectedItems.Where(selectedItem => selectedItem.NewToBox))
                {
                    item.FolderId = folderId;
                    item.Path = path;
                }
            }
        }

        private bool IsImportableFile(PluginCore.RPC.PririLorFile file)
        {
            // With .dwg in the list, plan.dwg gives false and notes.txt gives true; EndsWith here
            // uses the default culture-sensitive, case-sensitive comparison.
            return !file.ModelFile && !this.nas().Options.mxf.AllowedDrawingExtension.Any<string>(extension => file.Name.EndsWith(extension));
        }

        private void RefreshAll()
        {
            this.nbm();
            this.nbn();
        }

        public static class FolderPathBuilder
        {
            public static string BuildFolderPath(int? folderId, List<PluginCore.RPC.PririLorFolder> folders)
            {
                // A null folderId yields an empty string; otherwise First throws
                // InvalidOperationException when no folder has that ID.
                if (folderId.HasValue)
                {
                    return BuildFolderPath(folders.First<PluginCore.RPC.PririLorFolder>(folder => folder.ID == folderId), folders);
                }
                return string.Empty;
            }

            public static string BuildFolderPath(PluginCore.RPC.PririLorFolder folder, IEnumerable<PluginCore.RPC.PririLorFolder> folders)
            {
                List<string> strings = BuildFolderNames(folder, folders);
                // Names come back child first, so reversing gives root-first order: C under B
                // under root A gives C, B, A, then A, B, C joined by the resource separator.
                strings.Reverse();
                return string.Join(ResourceStrings.hxd(1302379571), strings);
            }

            private static List<string> BuildFolderNames(PluginCore.RPC.PririLorFolder folder, IEnumerable<PluginCore.RPC.PririLorFolder> folders)
            {
                List<string> list = new List<string>();
                list.Add(folder.Name);
                // A folder without ParentID is a root and ends the recursion.
                if (!folder.ParentID.HasValue)
                {
                    return list;
                }
                PluginCore.RPC.PririLorFolder parent = folders.First<PluginCore.RPC.PririLorFolder>(candidate => candidate.ID == folder.ParentID);
                list.AddRange(BuildFolderNames(parent, folders));
                return list;
            }
        }

        public sealed partial class FileTable : INotifyPropertyChanged
        {
            private PropertyChangedEventHandler propertyChanged;
            private EventHandler loadCompleted;
            private EventHandler refreshRequested;
            private bool isLoading;
            /// <summary>
            /// CreateOperation captures the SynchronizationContext current when the FileTable is
            /// built, so posts through it run in that context.
            /// </summary>
            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);
            private int selectedIndex = -1;
            private List<string> errors = new List<string>();
            private List<string> warnings = new List<string>();
            private ImportOptions options;
            public string SourceName;
            public bool HasFolders;
            public bool HasColumns;
            private bool isDirty;
            private bool isBusy;
            private bool isSaved;
            private string statusMessage = string.Empty;
            public List<PluginCore.RPC.PririLorFolder> Folders;
            public List<PluginCore.RPC.PririLorColumn> Columns;
            public List<PluginCore.RPC.PririLorProperty> Properties;
            private NotifyingCollection<FileItemViewModel> items;
            private List<FolderGroup> groups;
            private FolderGroup selectedGroup;
            public ProgressReporter Progress;

            public FileTable()
            {
            }
        }
    }
}
