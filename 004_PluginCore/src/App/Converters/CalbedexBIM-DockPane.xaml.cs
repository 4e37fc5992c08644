/*
 * View-model classes nested in FileBrowserView.FileTable that WPF can bind to: FileItemViewModel
 * holds one file row, and ColumnSelection holds one property value shown in that row. Each public
 * property setter compares the new value with the stored one, writes it through an
 * underscore-prefixed pass-through property or a private getter/setter pair, and only then raises
 * PropertyChanged with a name resolved by ResourceStrings.hxd. The underscore members and the
 * public fields write state without any notification. FileItemViewModel.File gathers the row's
 * fields and its ColumnSelection list, each converted by ngu, into a PririLorFile.
 */
namespace App.Converters
{
    public sealed partial class FileBrowserView : System.Windows.Controls.UserControl, IOptionsTarget, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        public sealed partial class FileTable : System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// One row of the file table: the values that are shown are notifying properties, and
            /// the identifiers (ExternalId, FolderId, MasterId, AreaFileId, IsModelFile) are plain
            /// fields that are read back only when File is built.
            /// </summary>
            public sealed class FileItemViewModel : System.ComponentModel.INotifyPropertyChanged
            {
                /// <summary>
                /// Raised by RaisePropertyChanged after a setter has stored a changed value;
                /// bindings subscribe here.
                /// </summary>
                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

                /// <summary>
                /// Plain public field, so assigning it raises no notification; File copies it into
                /// ExternalID.
                /// </summary>
                public string ExternalId;

                private string name;

                private string revitName;

                private string boxFileName;

                private string version;

                private string path;

                private string assetType;

                /// <summary>
                /// Nullable so that a row can hold no status; stored and read through
                /// GetSelectedStatusValue and SetSelectedStatusValue.
                /// </summary>
                private System.Nullable<int> selectedStatus;

                public System.Nullable<int> FolderId;

                /// <summary>
                /// Its presence alone decides NewToBox; because it is a field, assigning it raises
                /// no PropertyChanged for NewToBox.
                /// </summary>
                public System.Nullable<int> MasterId;

                public System.Nullable<int> AreaFileId;

                public bool IsModelFile;

                /// <summary>
                /// Backing value of ShowStatusColumn; being public, writing it directly skips the
                /// change notification that the property raises.
                /// </summary>
                public bool ShowStatusFlag;

                private bool isReadOnly;

                private NotifyingCollection<FileTable.ColumnSelection> propertyItems;

                private NotifyingCollection<FileTable.StatusOption> selectableStatusItems;

                /// <summary>
                /// Does nothing when there are no subscribers; otherwise sends this item as the
                /// sender together with the given name.
                /// </summary>
                private void RaisePropertyChanged(string propertyName)
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                    }
                }

                /// <summary>
                /// Pass-through to the name field with no notification; FileName and File both read
                /// it.
                /// </summary>
                public string _Name
                {
                    get { return name; }
                    set { name = value; }
                }

                public string FileName
                {
                    get { return _Name; }
                    set
                    {
                        // String inequality is ordinal and handles null, so replacing null with an
                        // empty string counts as a change and notifies, while assigning the same
                        // text again does not.
                        if (_Name != value)
                        {
                            _Name = value;
                            // The property name is resolved by ResourceStrings.hxd from an integer
                            // id instead of being written as a literal.
                            RaisePropertyChanged(ResourceStrings.hxd(1302376512));
                        }
                    }
                }

                public string _RevitName
                {
                    get { return revitName; }
                    set { revitName = value; }
                }

                public string Title
                {
                    get { return _RevitName; }
                    set
                    {
                        if (_RevitName != value)
                        {
                            _RevitName = value;
                            RaisePropertyChanged(ResourceStrings.hxd(1302376529));
                        }
                    }
                }

                public string _BoxFileName
                {
                    get { return boxFileName; }
                    set { boxFileName = value; }
                }

                public string BoxFileName
                {
                    get { return _BoxFileName; }
                    set
                    {
                        if (_BoxFileName != value)
                        {
                            _BoxFileName = value;
                            RaisePropertyChanged(ResourceStrings.hxd(1302376481));
                        }
                    }
                }

                public string _Version
                {
                    get { return version; }
                    set { version = value; }
                }

                public string Version
                {
                    get { return _Version; }
                    set
                    {
                        if (_Version != value)
                        {
                            _Version = value;
                            RaisePropertyChanged(ResourceStrings.hxd(1302376503));
                        }
                    }
                }

                public string _Path
                {
                    get { return path; }
                    set { path = value; }
                }

                public string Path
                {
                    get { return _Path; }
                    set
                    {
                        if (_Path != value)
                        {
                            _Path = value;
                            RaisePropertyChanged(ResourceStrings.hxd(1302378138));
                        }
                    }
                }

                private string GetAssetTypeValue()
                {
                    return assetType;
                }

                private void SetAssetTypeValue(string value)
                {
                    assetType = value;
                }

                public string AssetType
                {
                    get { return GetAssetTypeValue(); }
                    set
                    {
                        // Reads through GetAssetTypeValue so the comparison and the store both go
                        // to the assetType field.
                        if (GetAssetTypeValue() != value)
                        {
                            SetAssetTypeValue(value);
                            RaisePropertyChanged(ResourceStrings.hxd(1302376449));
                        }
                    }
                }

                private System.Nullable<int> GetSelectedStatusValue()
                {
                    return selectedStatus;
                }

                private void SetSelectedStatusValue(System.Nullable<int> value)
                {
                    selectedStatus = value;
                }

                public System.Nullable<int> SelectedStatus
                {
                    get { return GetSelectedStatusValue(); }
                    set
                    {
                        // Lifted nullable comparison: null to 3 notifies, 3 to 3 does not, and
                        // null to null does not.
                        if (GetSelectedStatusValue() != value)
                        {
                            SetSelectedStatusValue(value);
                            RaisePropertyChanged(ResourceStrings.hxd(1302376887));
                        }
                    }
                }

                /// <summary>
                /// Computed only from MasterId: null gives true and any value, including 0, gives
                /// false.
                /// </summary>
                public bool NewToBox
                {
                    get { return !MasterId.HasValue; }
                }

                public bool ShowStatusColumn
                {
                    get { return ShowStatusFlag; }
                    set
                    {
                        // Writes to ShowStatusFlag, the same field that File copies into
                        // StatusCodeRequired.
                        if (ShowStatusFlag != value)
                        {
                            ShowStatusFlag = value;
                            RaisePropertyChanged(ResourceStrings.hxd(1302376559));
                        }
                    }
                }

                public bool _IsReadOnly
                {
                    get { return isReadOnly; }
                    set { isReadOnly = value; }
                }

                public bool IsReadOnly
                {
                    get { return _IsReadOnly; }
                    set
                    {
                        if (_IsReadOnly != value)
                        {
                            _IsReadOnly = value;
                            RaisePropertyChanged(ResourceStrings.hxd(1302376742));
                        }
                    }
                }

                /// <summary>
                /// Builds a new PririLorFile on every read, so changes made to the returned object
                /// are never written back to this item. Reading this property twice gives two
                /// separate instances.
                /// </summary>
                public PluginCore.RPC.PririLorFile File
                {
                    get
                    {
                        // The initializer copies the identifier fields and FileName as they stand
                        // at the moment of the read.
                        PluginCore.RPC.PririLorFile file = new PluginCore.RPC.PririLorFile
                        {
                            ExternalID = ExternalId,
                            Name = FileName,
                            MasterID = MasterId,
                            AreaFileID = AreaFileId,
                            FolderID = FolderId,
                            ModelFile = IsModelFile
                        };
                        // ToList runs the projection at once, so the returned list is a snapshot
                        // of Properties; if Properties is null, Enumerable.Select throws
                        // ArgumentNullException.
                        file.Properties = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(Properties, p => p.ngu()));
                        file.SelectedStatusID = SelectedStatus;
                        // Taken from the field behind ShowStatusColumn, so it matches whatever
                        // that column currently shows.
                        file.StatusCodeRequired = ShowStatusFlag;
                        file.Path = Path;
                        return file;
                    }
                }

                /// <summary>
                /// The setter has no equality check, so assigning the same collection again still
                /// raises a notification; changes made inside the collection do not raise this
                /// item's event.
                /// </summary>
                public NotifyingCollection<FileTable.ColumnSelection> Properties
                {
                    get { return propertyItems; }
                    set
                    {
                        propertyItems = value;
                        RaisePropertyChanged(ResourceStrings.hxd(1302376813));
                    }
                }

                /// <summary>
                /// Same pattern as Properties: every assignment notifies, even when the reference
                /// is unchanged.
                /// </summary>
                public NotifyingCollection<FileTable.StatusOption> SelectableStatuses
                {
                    get { return selectableStatusItems; }
                    set
                    {
                        selectableStatusItems = value;
                        RaisePropertyChanged(ResourceStrings.hxd(1302376842));
                    }
                }
            }

            public sealed partial class ColumnSelection : System.ComponentModel.INotifyPropertyChanged
            {
                /// <summary>
                /// Raised through the public RaisePropertyChanged after a setter below has stored a
                /// changed value.
                /// </summary>
                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

                /// <summary>
                /// Plain public field holding the PririLorProperty that this cell shows; assigning
                /// it raises no notification.
                /// </summary>
                public PluginCore.RPC.PririLorProperty Property;

                private bool drawing;

                private string displayValue;

                private System.Nullable<System.DateTime> date;

                private string boxDisplayValue;

                private System.Nullable<System.DateTime> AltDate;

                private System.Collections.Generic.List<string> Notes;

                private bool flagValue;

                /// <summary>
                /// Public, unlike the one in FileItemViewModel, so outside code can raise a
                /// notification for any name on this cell.
                /// </summary>
                public void RaisePropertyChanged(string propertyName)
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                    }
                }

                public bool _Drawing
                {
                    get { return drawing; }
                    set { drawing = value; }
                }

                public bool Drawing
                {
                    get { return _Drawing; }
                    set
                    {
                        // Bool comparison, so only an actual toggle notifies; setting false over
                        // false does nothing.
                        if (_Drawing != value)
                        {
                            _Drawing = value;
                            RaisePropertyChanged(ResourceStrings.hxd(1302376757));
                        }
                    }
                }

                public string _DisplayValue
                {
                    get { return displayValue; }
                    set { displayValue = value; }
                }

                public string DisplayValue
                {
                    get { return _DisplayValue; }
                    set
                    {
                        // Ordinal and null-aware, as with the file item's strings: null and an
                        // empty string count as different values.
                        if (_DisplayValue != value)
                        {
                            _DisplayValue = value;
                            RaisePropertyChanged(ResourceStrings.hxd(1302376828));
                        }
                    }
                }

                public System.Nullable<System.DateTime> _Date
                {
                    get { return date; }
                    set { date = value; }
                }

                public System.Nullable<System.DateTime> Date
                {
                    get { return _Date; }
                    set
                    {
                        // Lifted DateTime comparison: two nulls are equal, and two dates are equal
                        // only when their ticks match, so the same date with a different time of
                        // day notifies.
                        if (_Date != value)
                        {
                            _Date = value;
                            RaisePropertyChanged(ResourceStrings.hxd(1302376929));
                        }
                    }
                }

                public string _BoxDisplayValue
                {
                    get { return boxDisplayValue; }
                    set { boxDisplayValue = value; }
                }

                public string BoxDisplayValue
                {
                    get { return _BoxDisplayValue; }
                    set
                    {
                        // Only notifies on a real change; writing _BoxDisplayValue instead stores
                        // the value silently.
                        if (_BoxDisplayValue != value)
                        {
                            _BoxDisplayValue = value;
                            RaisePropertyChanged(ResourceStrings.hxd(1302376465));
                        }
                    }
                }
            }
        }
    }
}
