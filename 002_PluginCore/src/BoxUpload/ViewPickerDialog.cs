/*
 * Shows a flat list of PririLorFolder records as a tree in a WPF dialog and lets the user pick one
 * folder with write permission. The caller reads the result through GetPath after the dialog
 * closes. The constructor creates a FolderTreeViewModel, which groups the folders by ParentID and
 * builds nested FolderNode collections, starting from folders whose ParentID is null. Tree
 * selection changes store the chosen folder, and GetPath turns it into a path using the full
 * folder list kept by the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using static BoxUpload.ColumnSettingsView.FolderPathHelper;
using System.Collections.ObjectModel;
using PluginCore.RPC;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BoxUpload {
    /// <summary>
    /// Interaction logic for ViewPickerDialog.xaml
    /// </summary>
    public sealed partial class ViewPickerDialog : Window {
        private IEnumerable<TreeViewItem> _Collection;
        private PririLorFolder _SelectedFolder;
        private IEnumerable<PririLorFolder> _Folders;
        public IEnumerable<TreeViewItem> Collection { get { return _Collection; } set { _Collection = value; } }

        public PririLorFolder GetSelectedFolder() {
            return _SelectedFolder;
        }
        public void SetSelectedFolder(PririLorFolder folder) {
            _SelectedFolder = folder;
        }

        private IEnumerable<PririLorFolder> GetAllFolders() { return _Folders; }
        private void SetAllFolders(IEnumerable<PririLorFolder> folders) { _Folders = folders; }
        public FolderTreeViewModel GetDataContext() {
            return (FolderTreeViewModel)DataContext;
        }
        public void SetDataContext(FolderTreeViewModel context) {
            DataContext = context;
        }

        /// <summary>
        /// The DataContext must be set before LoadItems, because GetDataContext casts DataContext
        /// to FolderTreeViewModel. The list is also kept so that GetPath can resolve the selected
        /// folder's ancestors.
        /// </summary>
        public ViewPickerDialog(List<PririLorFolder> collection) {
            InitializeComponent();
            this.SetDataContext(new FolderTreeViewModel());
            this.SetAllFolders(collection);
            this.GetDataContext().LoadItems(collection);
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// Returns null whenever the last selection was not a writable folder, for example after
        /// clicking a read-only node.
        /// </summary>
        public string GetPath() {
            if (GetSelectedFolder() == null) { 
                return null;
            }
            return GetFolderPath(GetSelectedFolder(), GetAllFolders());
        }

        /// <summary>
        /// Closes only when the double-clicked item is the selected one and its folder matches the
        /// stored selection. Because ItemSelected stores null for read-only folders,
        /// double-clicking a read-only folder leaves the dialog open.
        /// </summary>
        private void MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            var item = e.Source as TreeViewItem;
            if (item == null) {
                return;
            }
            if (item.IsSelected) {
                var folder = (item.DataContext as FolderTreeViewModel.FolderNode)?._Folder;
                if (folder == GetSelectedFolder()) {
                    Close();
                }
            }
        }

        /// <summary>
        /// Stores null when NewValue is not a FolderNode or the folder lacks write permission, so
        /// GetPath never returns a path to a folder that cannot be written.
        /// </summary>
        private void ItemSelected(object sender, RoutedPropertyChangedEventArgs<object> e) {
            var folder = (e.NewValue as FolderTreeViewModel.FolderNode)?._Folder;
            if (folder != null && folder.HasWritePermission) {
                this.SetSelectedFolder(folder);
            } else {
                this.SetSelectedFolder(null);
            }
        }

        public sealed class FolderTreeViewModel : INotifyPropertyChanged {
            #region INotifyPropertyChanged 
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Raises the event only when a handler is attached.
            /// </summary>
            public void NotifyOfPropertyChange(string propertyName) {
                if (PropertyChanged != null) {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            #endregion

            private ObservableCollection<FolderNode> _List;
            public ObservableCollection<FolderNode> List {
                get {
                    return _List;
                }
                set {
                    _List = value;
                    // Notifies bindings so that replacing the whole list through LoadItems
                    // refreshes the tree.
                    NotifyOfPropertyChange("List");
                }
            }
            public void LoadItems(List<PririLorFolder> folders) {
                // A lookup returns an empty sequence for a missing key, which ends the recursion
                // at leaves. For example, with A (ID 1, ParentID null) and B (ID 2, ParentID 1),
                // the top level is [A], A's children are [B], and B has no children. Folders whose
                // parent is not in the list never appear.
                var folderTree = folders.ToLookup(x => x.ParentID);
                this.List = LoadItems(folderTree);
            }

            private ObservableCollection<FolderNode> LoadItems(ILookup<int?, PririLorFolder> folderTree, int? parent = null) {
                var items = new ObservableCollection<FolderNode>();
                foreach (var folder in folderTree[parent]) {
                    items.Add(new FolderNode {
                        Name = folder.Name,
                        Selectable = folder.HasWritePermission,
                        _Folder = folder,
                        Children = LoadItems(folderTree, folder.ID)
                    });
                }
                return items;
            }


            public sealed class FolderNode : INotifyPropertyChanged {
                #region INotifyPropertyChanged
                public event PropertyChangedEventHandler PropertyChanged;
                public void NotifyOfPropertyChange(string property) {
                    if (this.PropertyChanged != null) {
                        PropertyChanged(this, new PropertyChangedEventArgs(property));
                    }
                }
                #endregion
                private string _nameValue;
                public string _Name { get { return _nameValue; } set { _nameValue = value; } }
                public string Name { get { return _Name; } set { if (_Name != value) { _Name = value; NotifyOfPropertyChange("Name"); } } }

                private bool _selectableValue;
                public bool _Selectable { get { return _selectableValue; } set { _selectableValue = value; } }

                /// <summary>
                /// StackPanelOpacity is derived from Selectable, so it is notified along with it.
                /// </summary>
                public bool Selectable { get { return _Selectable; } set {if(_Selectable != value) { _Selectable = value; NotifyOfPropertyChange("Selectable"); NotifyOfPropertyChange("StackPanelOpacity"); } } }

                private bool _isSelectedValue = false;
                public bool _IsSelected { get { return _isSelectedValue; } set { _isSelectedValue = value; } }
                /// <summary>
                /// Gives full opacity to writable folders and 0.5 to the rest, which dims read-only
                /// nodes.
                /// </summary>
                public double StackPanelOpacity { get { if (Selectable) { return 1; } return 0.5; } }
                /// <summary>
                /// The stored value is masked with Selectable. Setting true on a read-only node
                /// stores false but still raises IsSelected, so the binding reads back false.
                /// </summary>
                public bool IsSelected { get { return _IsSelected; } set { if (_IsSelected != value) { _IsSelected = value && Selectable; NotifyOfPropertyChange("IsSelected"); } } }


                /// <summary>
                /// Nodes start expanded, so the whole tree is visible on open. The setter raises no
                /// change notification.
                /// </summary>
                private bool _IsExpanded = true;
                public bool IsExpanded { get { return _IsExpanded; } set { _IsExpanded = value; } }
                private ObservableCollection<FolderNode> _Children;
                public ObservableCollection<FolderNode> Children { get { return _Children; } set { _Children = value; NotifyOfPropertyChange("Children"); } }

                /// <summary>
                /// The source folder record, which ItemSelected and MouseDoubleClick read back from
                /// the node.
                /// </summary>
                public PririLorFolder _Folder;

                private ImageSource _FolderIcon = ImageCatalog.FolderIcon;
                public ImageSource FolderIcon { get { return _FolderIcon; } set { _FolderIcon = value; } }

            }
        }

    }
}
