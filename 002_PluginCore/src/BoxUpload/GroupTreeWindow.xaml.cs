/*
 * Builds a TreeView from flat records, with each record nested under up to three grouping levels
 * and ending in a leaf named by its ItemName. Records are sorted first. At each level a child node
 * is reused when its header text matches, or created when none does. An empty level is skipped, so
 * the next level attaches directly to the parent. The resulting top-level nodes are exposed
 * through Collection for binding.
 */
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;

namespace BoxUpload
{
    public sealed partial class GroupTreeWindow : Window
    {
        #region XmlItem
        /// <summary>
        /// Helper class for creating the TreeView.
        /// </summary>
        public sealed class TreeRecord
        {
            /// <summary>
            /// Group, Subgroup and Category may be null or empty, and both cases are treated as "no
            /// level".
            /// </summary>
            public string Group;
            public string Subgroup;
            public string Category;
            public string ItemName;
        }
        #endregion

        public IEnumerable<TreeViewItem> Collection { get; set; }

        public GroupTreeWindow(string rootName, IEnumerable<TreeRecord> list)
        {
            DataContext = this;

            var root = new TreeViewItem() { Header = rootName, IsExpanded = true };

            // Sorting happens before nulls are normalized, and a null concatenates as an empty
            // string, so records sort by the joined, separated key.
            foreach (var item in list.ToList().OrderBy(x => x.Group + StringResolver.Decode(344074151) + x.Subgroup + StringResolver.Decode(344074151) + x.Category + StringResolver.Decode(344074151) + x.ItemName))
            {
                // These writes change the caller's record objects; ItemName is left as given.
                if (item.Group == null || item.Group == string.Empty)
                    item.Group = string.Empty;
                if (item.Subgroup == null || item.Subgroup == string.Empty)
                    item.Subgroup = string.Empty;
                if (item.Category == null || item.Category == string.Empty)
                    item.Category = string.Empty;

                // With record ("", "A", "", "x"), the root is used here, node "A" is found or made
                // under root, and "x" goes under "A".
                TreeViewItem newBuilding = item.Group != string.Empty ? null : root;
                if (newBuilding == null)
                {
                    // The loop does not break, so the last child whose header text matches wins.
                    foreach (TreeViewItem tvItem in root.Items)
                    {
                        if (tvItem.Header?.ToString() == item.Group)
                            newBuilding = tvItem;
                    }

                    if (newBuilding == null)
                    {
                        newBuilding = new TreeViewItem() { Header = item.Group, IsExpanded = true };

                        root.Items.Add(newBuilding);
                    }
                }

                TreeViewItem newFloor = item.Subgroup != string.Empty ? null : newBuilding;
                if (newFloor == null)
                {
                    foreach (TreeViewItem tvItem in newBuilding.Items)
                    {
                        if (tvItem.Header?.ToString() == item.Subgroup)
                            newFloor = tvItem;
                    }

                    if (newFloor == null)
                    {
                        newFloor = new TreeViewItem() { Header = item.Subgroup, IsExpanded = true };
                        newBuilding.Items.Add(newFloor);
                    }
                }
                TreeViewItem newType = item.Category != string.Empty ? null : newFloor;
                if (newType == null)
                {
                    foreach (TreeViewItem tvItem in newFloor.Items)
                    {
                        if (tvItem.Header?.ToString() == item.Category)
                            newType = tvItem;
                    }

                    if (newType == null)
                    {
                        newType = new TreeViewItem() { Header = item.Category, IsExpanded = true };
                        newFloor.Items.Add(newType);
                    }
                }

                // Leaves are added unexpanded and never searched, so duplicate item names give
                // duplicate leaves.
                newType.Items.Add(new TreeViewItem() { Header = item.ItemName });
            }

            // Collection yields the root's children, not the root itself, so rootName is not among
            // the items.
            Collection = root.Items.OfType<TreeViewItem>();
            // Collection raises no change notification, so it is filled before the XAML loads and
            // binds to it.
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
