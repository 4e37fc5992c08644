/*
 * Shows a flat folder list as a nested tree and lets the user pick a folder they have write
 * permission on. The constructor installs a FolderTreeViewModel as DataContext and fills its List
 * by grouping folders on ParentID and nesting children recursively from the null-parent roots.
 * Tree selection changes store the picked folder only when it is writable and clear it otherwise.
 * A double-click on the stored item closes the window, and GetSelectedFolderPath then turns the
 * stored folder into a path using the full folder list.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PluginCore.RPC;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;

namespace PririLor.Ui
{
    /// <summary>
    /// FolderPickerWindow.xaml 的交互逻辑
    /// </summary>
    public sealed partial class FolderPickerWindow : Window
    {
        IEnumerable<TreeViewItem> _Collection;
        PririLorFolder _SelectedFolder = null;
        IEnumerable<PririLorFolder> _AllFolders;
        /// <summary>
        /// DataContext must be set before GetViewModel runs, because GetViewModel casts it.
        /// Assigning List inside BuildTree raises PropertyChanged, so the bound tree shows the
        /// folders.
        /// </summary>
        public FolderPickerWindow(List<PririLorFolder> folders)
        {
            InitializeComponent();//系统方法
            this.DataContext = new FolderTreeViewModel();
            this._AllFolders = folders;
            this.GetViewModel().BuildTree(folders);

        }
        public IEnumerable<TreeViewItem> Collection
        {
            get { return _Collection; }
            set { _Collection = value; }
        }
        public PririLorFolder GetSelectedFolder()
        {
            return _SelectedFolder;
        }
        public void SetSelectedFolder(PririLorFolder folder)
        {
            _SelectedFolder = folder;
        }

        IEnumerable<PririLorFolder> AllFolders => _AllFolders;
        public FolderTreeViewModel GetViewModel()
        {
            return (FolderTreeViewModel)this.DataContext;
        }
        public void SetViewModel(FolderTreeViewModel vm)
        {
            this.DataContext = vm;
        }
        public sealed class FolderTreeViewModel : INotifyPropertyChanged
        {
            ObservableCollection<FolderNode> list;
            public event PropertyChangedEventHandler PropertyChanged;
            public void RaisePropertyChanged(string prop)
            {
                if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(prop)); }
            }
            public ObservableCollection<FolderNode> List { get { return list; } set { list = value; RaisePropertyChanged("List"); } }
            public void BuildTree(List<PririLorFolder> collection) {
                // Looking up a key that is missing from a lookup yields an empty sequence. For
                // A(ID 1, ParentID null) and B(ID 2, ParentID 1), the roots are [A], A.Children is
                // [B], and B.Children is empty.
                var lookup = collection.ToLookup(fobj => fobj.ParentID);
                this.List = this.GetFolders(lookup, null);
            }
            /// <summary>
            /// This recurses once per folder. A folder whose ParentID is neither null nor a listed
            /// ID is never reached and is not shown.
            /// </summary>
            ObservableCollection<FolderNode> GetFolders(ILookup<int?, PririLorFolder> lookup, int? id)
            {
                ObservableCollection<FolderNode> temp = new ObservableCollection<FolderNode>();
                foreach (var item in lookup[id])
                {
                    temp.Add(new FolderNode()
                    {
                        Name = item.Name,
                        Selectable = item.HasWritePermission,
                        Folder = item,
                        Children = GetFolders(lookup, item.ID),
                    });
                }
                return temp;
            }
            public sealed class FolderNode : INotifyPropertyChanged
            {
                public event PropertyChangedEventHandler PropertyChanged;
                public void RaisePropertyChanged(string prop)
                {
                    if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(prop)); }
                }
                public string _Name { get; set; }
                public bool _Selectable { get; set; }
                public bool _IsSelected { get; set; }
                bool _IsExpanded = true;
                public PririLorFolder Folder;
                ObservableCollection<FolderNode> children;
                ImageSource folderIcon = ImageCatalog.FolderIcon;

                public string Name { get { return _Name; } set { if (_Name != value) { _Name = value; RaisePropertyChanged("Name"); } } }
                /// <summary>
                /// StackPanelOpacity is derived from Selectable, so it is raised as well to keep
                /// the greyed-out look in step.
                /// </summary>
                public bool Selectable { get { return _Selectable; } set { if (_Selectable != value) { _Selectable = value; RaisePropertyChanged("Selectable"); RaisePropertyChanged("StackPanelOpacity"); } } }
                public double StackPanelOpacity { get { return Selectable ? 1 : 0.5; } }
                /// <summary>
                /// The stored value is value &amp;&amp; Selectable. Setting true on a non-writable
                /// node stores false but still raises IsSelected, so the binding reads back false.
                /// </summary>
                public bool IsSelected { get { return _IsSelected; } set { if (_IsSelected != value) { _IsSelected = value && Selectable; RaisePropertyChanged("IsSelected"); } } }
                /// <summary>
                /// Nodes start expanded. No change event is raised, so code-side changes are not
                /// pushed to the view.
                /// </summary>
                public bool IsExpanded { get { return _IsExpanded; } set { _IsExpanded = value; } }
                public ObservableCollection<FolderNode> Children { get { return children; } set { children = value; RaisePropertyChanged("Children"); } }
                public ImageSource FolderIcon { get { return folderIcon; } set { folderIcon = value; } }
            }
        }

        private void ItemTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // NewValue is the bound FolderNode, or null when nothing is selected or the item is of
            // another type.
            PririLorFolder folder = (e.NewValue as FolderTreeViewModel.FolderNode)?.Folder;
            // Choosing a read-only folder clears the stored choice, so GetSelectedFolder returns
            // null rather than keeping an earlier pick.
            if (folder != null && folder.HasWritePermission)
            {
                this.SetSelectedFolder(folder);
            }
            else
            {
                this.SetSelectedFolder(null);
            }
        }
        public string GetSelectedFolderPath()
        {
            if (this.GetSelectedFolder() == null)
            {
                return null;
            }
            return BoxUpload.ColumnSettingsView.FolderPathHelper.GetFolderPath(this.GetSelectedFolder(), AllFolders);
        }

        /// <summary>
        /// Closing requires that the double-clicked item be selected and that its folder be the
        /// stored one by reference. A read-only folder leaves null stored, so double-clicking it
        /// does not close the window.
        /// </summary>
        private void MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var tvi = e.Source as TreeViewItem;
            if (tvi != null)
            {
                if (tvi.IsSelected)
                {
                    if ((tvi.DataContext as FolderTreeViewModel.FolderNode)?.Folder == this.GetSelectedFolder())
                    {
                        this.Close();
                    }
                }
            }
        }

        /// <summary>
        /// The stored selection is not cleared here, so the caller still sees whatever writable
        /// folder was last picked.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
