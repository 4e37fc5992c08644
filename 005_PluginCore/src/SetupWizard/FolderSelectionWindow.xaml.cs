/*
 * Shows a WPF window where the user picks a folder from a tree built out of a flat list of
 * folders, and reports the pick as a path. The constructor gives the list to a FolderTreeModel set
 * as the DataContext. The model groups the folders by parent ID and builds nested FolderNode
 * objects for the tree to bind to. Nodes for folders without write permission are marked not
 * selectable and drawn at half opacity. When the tree's selection changes, the window keeps the
 * folder only if it is writable, and GetSelectedFolderPath later turns it into a path using the
 * same flat list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PluginCore.RPC;

namespace SetupWizard
{
	public sealed partial class FolderSelectionWindow : Window
	{
		public sealed class FolderTreeModel : INotifyPropertyChanged
		{
			/// <summary>
			/// Bindable tree node that wraps one folder. Name and IsSelected notify only when the
			/// value changes, and Children notifies on every assignment. IsExpanded and FolderIcon
			/// never notify.
			/// </summary>
			public sealed class FolderNode : INotifyPropertyChanged
			{
				/// <summary>
				/// Nodes start expanded, so the whole tree is open when first shown.
				/// </summary>
				private bool isExpanded = true;

				private string name;

				private bool selectable;

				private bool isSelected;

				public PririLorFolder Folder;

				private ObservableCollection<FolderNode> children;

				private ImageSource folderIcon = IconCache.FolderIcon;

				public event PropertyChangedEventHandler PropertyChanged;

				public void RaisePropertyChanged(string propertyName)
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
					}
				}

				/// <summary>
				/// The underscore-prefixed properties read and write the backing fields with no
				/// notification, and the public properties route through them.
				/// </summary>
				public string _Name
				{
					get
					{
						return this.name;
					}
					set
					{
						this.name = value;
					}
				}

				public string Name
				{
					get
					{
						return this._Name;
					}
					set
					{
						if (this._Name != value)
						{
							this._Name = value;
							this.RaisePropertyChanged(StringTable.cxg(-417500585));
						}
					}
				}

				public bool _Selectable
				{
					get
					{
						return this.selectable;
					}
					set
					{
						this.selectable = value;
					}
				}

				public bool Selectable
				{
					get
					{
						return this._Selectable;
					}
					set
					{
						if (this._Selectable != value)
						{
							// Two notifications are raised on a change, since StackPanelOpacity is
							// derived from Selectable and has no setter of its own to notify.
							this._Selectable = value;
							this.RaisePropertyChanged(StringTable.cxg(-417527309));
							this.RaisePropertyChanged(StringTable.cxg(-417527358));
						}
					}
				}

				public bool _IsSelected
				{
					get
					{
						return this.isSelected;
					}
					set
					{
						this.isSelected = value;
					}
				}

				/// <summary>
				/// Example: a folder without write permission gets Selectable false, so its row is
				/// drawn at 0.5 opacity, while writable folders get 1.0.
				/// </summary>
				public double StackPanelOpacity => (!this.Selectable) ? 0.5 : 1.0;

				public bool IsSelected
				{
					get
					{
						return this._IsSelected;
					}
					set
					{
						if (this._IsSelected != value)
						{
							// Selection sticks only on selectable nodes: setting true on a node
							// whose Selectable is false stores false, yet the notification is
							// still raised.
							this._IsSelected = (value && this.Selectable);
							this.RaisePropertyChanged(StringTable.cxg(-417507122));
						}
					}
				}

				public bool IsExpanded
				{
					get
					{
						return this.isExpanded;
					}
					set
					{
						this.isExpanded = value;
					}
				}

				public ObservableCollection<FolderNode> Children
				{
					get
					{
						return this.children;
					}
					set
					{
						this.children = value;
						// Notifies on every assignment, even when the same collection is assigned
						// again.
						this.RaisePropertyChanged(StringTable.cxg(-417527510));
					}
				}

				public ImageSource FolderIcon
				{
					get
					{
						return this.folderIcon;
					}
					set
					{
						this.folderIcon = value;
					}
				}
			}

			private ObservableCollection<FolderNode> list;

			public event PropertyChangedEventHandler PropertyChanged;

			public void RaisePropertyChanged(string propertyName)
			{
				if (this.PropertyChanged != null)
				{
					this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}

			public ObservableCollection<FolderNode> List
			{
				get
				{
					return this.list;
				}
				set
				{
					this.list = value;
					this.RaisePropertyChanged(StringTable.cxg(-417497792));
				}
			}

			/// <summary>
			/// Groups the flat list by ParentID and builds downward from entries with a null
			/// ParentID, so only folders reachable from a root appear. A folder whose ParentID
			/// names a folder not in the list is left out. Example: A (ID 1, no parent) and B (ID
			/// 2, ParentID 1) give List = [A] and A.Children = [B], with B.Children empty.
			/// </summary>
			public void BuildTree(List<PririLorFolder> folders)
			{
				Func<PririLorFolder, int?> keySelector = (PririLorFolder folder) => folder.ParentID;
				ILookup<int?, PririLorFolder> lookup = folders.ToLookup(keySelector);
				ObservableCollection<FolderNode> nodes = this.BuildNodes(lookup, null);
				this.List = nodes;
			}

			private ObservableCollection<FolderNode> BuildNodes(ILookup<int?, PririLorFolder> lookup, int? parentId)
			{
				ObservableCollection<FolderNode> result = new ObservableCollection<FolderNode>();
				// Indexing an ILookup with a key it lacks yields an empty sequence, so leaf
				// folders get an empty Children collection rather than null.
				using (IEnumerator<PririLorFolder> enumerator = lookup[parentId].GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PririLorFolder folder = enumerator.Current;
						// Each child subtree is built recursively before its node is added, so the
						// whole tree exists by the time List is assigned and notifies.
						result.Add(new FolderNode
						{
							Name = folder.Name,
							Selectable = folder.HasWritePermission,
							Folder = folder,
							Children = this.BuildNodes(lookup, folder.ID)
						});
					}
				}
				return result;
			}
		}

		private IEnumerable<TreeViewItem> collection;

		private PririLorFolder selectedFolder;

		private IEnumerable<PririLorFolder> folders;

		public IEnumerable<TreeViewItem> Collection
		{
			get
			{
				return collection;
			}
			set
			{
				this.collection = value;
			}
		}

		public PririLorFolder GetSelectedFolder()
		{
			return selectedFolder;
		}

		public void SetSelectedFolder(PririLorFolder folder)
		{
			this.selectedFolder = folder;
		}

		private IEnumerable<PririLorFolder> GetFolders()
		{
			return folders;
		}

		private void SetFolders(IEnumerable<PririLorFolder> value)
		{
			this.folders = value;
		}

		public FolderTreeModel GetViewModel()
		{
			return (FolderTreeModel)base.DataContext;
		}

		public void SetViewModel(FolderTreeModel model)
		{
			base.DataContext = model;
		}

		public FolderSelectionWindow(List<PririLorFolder> pririLorFolders)
		{
			// InitializeComponent runs first so the bound tree exists before the DataContext is
			// set. The same list is then kept for path building and turned into the tree.
			this.InitializeComponent();
			this.SetViewModel(new FolderTreeModel());
			this.SetFolders(pririLorFolders);
			this.GetViewModel().BuildTree(pririLorFolders);
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			base.Close();
		}

		public string GetSelectedFolderPath()
		{
			// Returns null when no writable folder is selected. Otherwise the path is built from
			// the selected folder and the full list stored by the constructor.
			if (this.GetSelectedFolder() == null)
			{
				return null;
			}
			PririLorFolder folder = this.GetSelectedFolder();
			IEnumerable<PririLorFolder> allFolders = this.GetFolders();
			return AssetGridView.FolderPathBuilder.GetFolderPath(folder, allFolders);
		}

		private void FolderTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// Any item that is not a FolderNode, or no item, gives a null folder. A read-only pick
			// clears the selection rather than keeping the last writable one, so callers then get
			// null.
			PririLorFolder pririLorFolder = (e.NewValue as FolderTreeModel.FolderNode)?.Folder;
			bool writable = pririLorFolder != null && pririLorFolder.HasWritePermission;
			if (writable)
			{
				this.SetSelectedFolder(pririLorFolder);
			}
			else
			{
				this.SetSelectedFolder(null);
			}
		}
	}
}
