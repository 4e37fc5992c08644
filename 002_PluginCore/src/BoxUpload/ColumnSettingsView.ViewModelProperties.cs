/*
 * Holds the bindable properties of the nested PackageSelectorViewModel. Each setter writes its
 * backing field, and most also raise PropertyChanged through RaisePropertyChanged, using a name
 * produced by ResourceStrings.Decode. HasPackageSelected and the two Visibility properties have no
 * fields of their own; they are computed from the selection and from the isDirty and
 * isInitializing flags. Setting NextEnabled to a new value also posts OnRefreshRequested through
 * asyncOperation. RemoveChangedHandler detaches a handler from closeRequested without taking a
 * lock.
 */
using System;
using System.Collections.Generic;

namespace BoxUpload
{
    public sealed partial class ColumnSettingsView
    {

        public sealed partial class PackageSelectorViewModel : System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// Lock-free removal reads the current delegate, builds a list without a, and publishes
            /// it only if closeRequested still holds the value read. CompareExchange returns what
            /// was actually stored, so if another thread adds or removes a handler in between, b
            /// differs from e and the loop retries against the newer list. Removing a handler that
            /// is not present leaves the list unchanged, and removing the last one stores null.
            /// </summary>
            public void RemoveChangedHandler(System.EventHandler a)
            {
                System.EventHandler b = this.closeRequested;
                System.EventHandler e;
                do
                {
                    e = b;
                    System.EventHandler @as = (System.EventHandler)System.Delegate.Remove(e, a);
                    b = System.Threading.Interlocked.CompareExchange(ref this.closeRequested, @as, e);
                }
                while (b != e);
            }

            public bool NextEnabled
            {
                get
                {
                    return this.isLoaded;
                }
                set
                {
                    // Returning early on an equal value means a repeated set neither notifies nor
                    // queues another refresh.
                    if (this.isLoaded == value)
                    {
                        return;
                    }
                    this.isLoaded = value;
                    this.RaisePropertyChanged(ResourceStrings.Decode(344074885));
                    // Posting instead of calling directly hands OnRefreshRequested to
                    // asyncOperation's context, so it runs there rather than inside this setter.
                    this.asyncOperation.Post(new System.Threading.SendOrPostCallback(this.OnRefreshRequested), null);
                }
            }
            public int ComboBoxSelectedIndex
            {
                get
                {
                    return this.comboBoxSelectedIndex;
                }
                set
                {
                    // There is no equality check here, so every assignment notifies, even one that
                    // sets the same index again.
                    this.comboBoxSelectedIndex = value;
                    this.RaisePropertyChanged(ResourceStrings.Decode(344074939));
                }
            }

            public List<string> ComboBoxItems
            {
                get
                {
                    return this.comboBoxItems;
                }
                set
                {
                    this.comboBoxItems = value;
                    this.RaisePropertyChanged(ResourceStrings.Decode(344074967));
                }
            }
            public List<string> ComboBoxItems2
            {
                get
                {
                    return this.errorMessages;
                }
                set
                {
                    this.errorMessages = value;
                    this.RaisePropertyChanged(ResourceStrings.Decode(344074955));
                }
            }
            /// <summary>
            /// This setter raises nothing, and neither does the one for PackagesRequired (backed by
            /// isBusy), so listeners are not told when either value changes.
            /// </summary>
            public UploadSession Options
            {
                get
                {
                    return this.currentFile;
                }
                set
                {
                    this.currentFile = value;
                }
            }
            public NotifyingCollection<ColumnSettingsView.PackageSelectorViewModel.ListItem> List
            {
                get
                {
                    return this.items;
                }
                set
                {
                    this.items = value;
                    this.RaisePropertyChanged(ResourceStrings.Decode(344075006));
                }
            }
            public List<ColumnSettingsView.PackageSelectorViewModel.ColumnRecord> SelectablePackages
            {
                get
                {
                    return this.columnRecords;
                }
                set
                {
                    this.columnRecords = value;
                    this.RaisePropertyChanged(ResourceStrings.Decode(344074987));
                }
            }
            public ColumnSettingsView.PackageSelectorViewModel.ColumnRecord SelectedPackage
            {
                get
                {
                    return this.selectedColumn;
                }
                set
                {
                    // One assignment raises two notifications; HasPackageSelected is derived from
                    // this value, so it changes along with it.
                    this.selectedColumn = value;
                    this.RaisePropertyChanged(ResourceStrings.Decode(344074498));
                    this.RaisePropertyChanged(ResourceStrings.Decode(344074548));
                }
            }
            public bool HasPackageSelected
            {
                get
                {
                    // This is true for any non-null selection, and setting SelectedPackage to null
                    // makes it false.
                    return this.SelectedPackage != null;
                }
            }

            public bool PackagesRequired
            {
                get
                {
                    return this.isBusy;
                }
                set
                {
                    this.isBusy = value;
                }
            }
            public bool ShowUploadLogTextBox
            {
                get
                {
                    return this.isDirty;
                }
                set
                {
                    this.isDirty = value;
                    this.RaisePropertyChanged(ResourceStrings.Decode(344074579));
                }
            }

            public System.Windows.Visibility ShowUploadLogTextBoxVisibility
            {
                get
                {
                    // The value comes from isDirty, which ShowUploadLogTextBox sets. True gives
                    // Visible; false gives Collapsed, which in WPF also removes the element from
                    // layout.
                    return this.isDirty ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
            }
            public string LogMessage
            {
                get
                {
                    return this.filterText;
                }
                set
                {
                    // String inequality compares values, so a change from null to an empty string
                    // still counts as a change and notifies.
                    if (this.filterText != value)
                    {
                        this.filterText = value;
                        this.RaisePropertyChanged(ResourceStrings.Decode(344074614));
                    }
                }
            }

            public bool ShowPackages
            {
                get
                {
                    return this.isInitializing;
                }
                set
                {
                    this.isInitializing = value;
                    this.RaisePropertyChanged(ResourceStrings.Decode(344074597));
                }
            }
            public System.Windows.Visibility ShowPackagesBoxVisibility
            {
                get
                {
                    // This follows the same pattern as ShowUploadLogTextBoxVisibility, driven by
                    // isInitializing, which ShowPackages sets.
                    return this.isInitializing ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
            }
        }
    }
}
