/*
 * Nested view-model classes for a file browser panel: KeyValueIntItem pairs an int key with text,
 * BoxFileItem holds one file's editable details and status choices, and PropertyItem wraps a
 * PririLorProperty with display values. The three item classes implement INotifyPropertyChanged
 * through explicit add/remove accessors over a private delegate. Their public setters raise
 * PropertyChanged only when the new value differs from the stored one. The underscore-prefixed
 * accessors write the same backing fields silently. BoxFileItem.File turns the current state into
 * a fresh PririLorFile each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using PluginCore.RPC;

namespace PririLor.Ui
{
    public sealed partial class FileBrowserPanel : UserControl, IMappingHost
    {
        public sealed partial class DataModels : INotifyPropertyChanged
        {
            public sealed partial class KeyValueIntItem : INotifyPropertyChanged
            {
                /// <summary>
                /// Subscriptions are combined into the propertyChangedHandler delegate instead of a
                /// field-like event, so the raise methods below can test and invoke that delegate
                /// directly.
                /// </summary>
                public event PropertyChangedEventHandler PropertyChanged
                {
                    add { propertyChangedHandler += value; }
                    remove { propertyChangedHandler -= value; }
                }
                /// <summary>
                /// Public, so outside code can announce a change by name; the null check skips the
                /// call when nobody has subscribed, which would otherwise throw
                /// NullReferenceException.
                /// </summary>
                public void RaisePropertyChanged(string property)
                {
                    if (propertyChangedHandler != null)
                    {
                        propertyChangedHandler(this, new PropertyChangedEventArgs(property));
                    }
                }
                /// <summary>
                /// These setters raise no event themselves, so a bound view sees a new Key or Value
                /// only if RaisePropertyChanged is called afterwards.
                /// </summary>
                public int Key { get { return key; } set { key = value; } }
                public string Value { get { return text; } set { text = value; } }

            }
            public sealed class BoxFileItem : INotifyPropertyChanged
            {
                /// <summary>
                /// Holds every subscriber added through PropertyChanged; it is null until the first
                /// subscription and again after the last one is removed.
                /// </summary>
                private PropertyChangedEventHandler propertyChangedHandler;
                /// <summary>
                /// The public fields here are read directly by File and NewToBox; assigning them
                /// sends no change notification.
                /// </summary>
                public string externalId;
                private string storedName;
                private string storedTitle;
                private string storedBoxFileName;
                private string storedVersion;
                private string storedPath;
                private string assetType;
                /// <summary>
                /// Kept nullable and passed unchanged into File as SelectedStatusID, so null stays
                /// null there.
                /// </summary>
                private int? selectedStatus;
                public int? folderId;
                public int? masterId;
                public int? areaFileId;
                public bool modelFile;
                public bool statusCodeRequired;
                private bool isReadOnly;
                private NotifyingCollection<PropertyItem> properties;
                /// <summary>
                /// selectableStatuses starts as an empty collection, but properties starts null,
                /// and File calls Properties.Select, so reading File before Properties is assigned
                /// throws ArgumentNullException.
                /// </summary>
                private NotifyingCollection<KeyValueIntItem> selectableStatuses = new NotifyingCollection<KeyValueIntItem>();

                /// <summary>
                /// Same null guard as RaisePropertyChanged: raising with no subscribers is a no-op.
                /// </summary>
                private void NotifyPropertyChanged(string property)
                {
                    if (propertyChangedHandler != null)
                    {
                        propertyChangedHandler(this, new PropertyChangedEventArgs(property));
                    }
                }
                public event PropertyChangedEventHandler PropertyChanged
                {
                    add { propertyChangedHandler += value; }
                    remove { propertyChangedHandler -= value; }
                }
                /// <summary>
                /// Writing _Name changes what FileName returns without notifying bindings; the
                /// FileName setter raises "FileName" only for an actual change.
                /// </summary>
                public string _Name { get { return storedName; } set { storedName = value; } }
                public string FileName
                {
                    get { return _Name; }
                    set
                    {
                        // String != compares by value, so assigning "a.rvt" when "a.rvt" is
                        // already stored raises nothing, while "a.rvt" to "b.rvt" raises once.
                        if (_Name != value)
                        {
                            _Name = value;
                            NotifyPropertyChanged("FileName");
                        }
                    }
                }
                public string _RevitName { get { return storedTitle; } set { storedTitle = value; } }
                public string Title
                {
                    get { return _RevitName; }
                    set
                    {
                        if (_RevitName != value)
                        {
                            _RevitName = value;
                            NotifyPropertyChanged("Title");
                        }
                    }
                }
                public string _BoxFileName { get { return storedBoxFileName; } set { storedBoxFileName = value; } }
                public string BoxFileName
                {
                    get { return _BoxFileName; }
                    set
                    {
                        if (_BoxFileName != value)
                        {
                            _BoxFileName = value;
                            NotifyPropertyChanged("BoxFileName");
                        }
                    }
                }
                public string _Version { get { return storedVersion; } set { storedVersion = value; } }
                public string Version
                {
                    get { return _Version; }
                    set
                    {
                        if (_Version != value)
                        {
                            _Version = value;
                            NotifyPropertyChanged("Version");
                        }
                    }
                }
                public string _Path { get { return storedPath; } set { storedPath = value; } }
                public string Path
                {
                    get { return _Path; }
                    set
                    {
                        if (_Path != value)
                        {
                            _Path = value;
                            NotifyPropertyChanged("Path");
                        }
                    }
                }
                private string GetAssetType()
                {
                    return assetType;
                }
                private void SetAssetType(string value)
                {
                    assetType = value;
                }
                /// <summary>
                /// Reads and writes go through the private GetAssetType/SetAssetType helpers; with
                /// no underscore accessor, this setter is the only public way to change it, and it
                /// always notifies on change.
                /// </summary>
                public string AssetType { get { return GetAssetType(); } set {
                        if (GetAssetType() != value)
                        {
                            SetAssetType(value);
                            NotifyPropertyChanged("AssetType");
                        }
                } }

                private int? GetSelectedStatus()
                {
                    return selectedStatus;
                }
                private void SetSelectedStatus(int? value)
                {
                    selectedStatus = value;
                }

                public int? SelectedStatus { 
                    get { return GetSelectedStatus(); } 
                    set {
                        // Lifted nullable comparison: null to 3 counts as a change and raises,
                        // null to null does not, and 3 to null does.
                        if (GetSelectedStatus() != value)
                        {
                            SetSelectedStatus(value);
                            NotifyPropertyChanged("SelectedStatus");
                        }
                } }
                /// <summary>
                /// Derived from the public masterId field: null gives true, any value gives false;
                /// no event is raised for it when masterId is changed.
                /// </summary>
                public bool NewToBox { get {
                        return !masterId.HasValue;
                } }

                /// <summary>
                /// A notifying wrapper over the public statusCodeRequired field; writing that field
                /// directly bypasses the event, and File reads this property as StatusCodeRequired.
                /// </summary>
                public bool ShowStatusColumn { get { return statusCodeRequired; }
                    set {
                        if(statusCodeRequired != value)
                        {
                            statusCodeRequired = value;
                            NotifyPropertyChanged("ShowStatusColumn");
                        }
                } }

                public bool _IsReadOnly { get { return isReadOnly; } set { isReadOnly = value; } }

                public bool IsReadOnly
                {
                    get { return _IsReadOnly; }
                    set
                    {
                        if (_IsReadOnly != value)
                        {
                            _IsReadOnly = value;
                            NotifyPropertyChanged("IsReadOnly");
                        }
                    }
                }

                /// <summary>
                /// A new PririLorFile is built on every read from the current values, with
                /// Properties projected through ToProperty into a new List, so editing the result
                /// never changes this item. Title, BoxFileName, Version, AssetType and IsReadOnly
                /// are not carried into it.
                /// </summary>
                public PririLorFile File { get
                    {
                        var file = new PririLorFile()
                        {
                            ExternalID = externalId,
                            Name = FileName,
                            MasterID = this.masterId,
                            AreaFileID  = this.areaFileId,
                            FolderID = this.folderId,
                            ModelFile = this.modelFile,
                            Properties = Properties.Select(e => e.ToProperty()).ToList(),
                            SelectedStatusID = this.SelectedStatus,
                            StatusCodeRequired = ShowStatusColumn,
                            Path = Path
                        };
                        return file;
                } }

                /// <summary>
                /// These setters raise unconditionally, even when the same collection is assigned
                /// again; edits inside a collection do not pass through these setters.
                /// </summary>
                public NotifyingCollection<PropertyItem> Properties { get { return properties; } set { properties = value; NotifyPropertyChanged("Properties"); } }
                public NotifyingCollection<KeyValueIntItem> SelectableStatuses { get { return selectableStatuses; } set { selectableStatuses = value; NotifyPropertyChanged("SelectableStatuses"); } }

            }

            public sealed partial class PropertyItem : INotifyPropertyChanged
            {
                private PropertyChangedEventHandler propertyChangedHandler;
                /// <summary>
                /// Public field with no notification; assigning it leaves the display values below
                /// unchanged.
                /// </summary>
                public PririLorProperty SourceProperty;
                private bool storedDrawing;
                private string storedDisplayValue;
                private DateTime? storedDate;
                private string storedBoxDisplayValue;
                private DateTime? boxDate;
                private List<string> dropdownValues;
                private bool extraFlag;

                public event PropertyChangedEventHandler PropertyChanged
                {
                    add { propertyChangedHandler += value; }
                    remove { propertyChangedHandler -= value; }
                }

                /// <summary>
                /// Public here, unlike BoxFileItem's private NotifyPropertyChanged, so callers can
                /// raise changes for this item by property name.
                /// </summary>
                public void NotifyPropertyChanged(string property)
                {
                    if (propertyChangedHandler != null)
                    {
                        propertyChangedHandler(this, new PropertyChangedEventArgs(property));
                    }
                }
                /// <summary>
                /// Follows the same split: _Drawing writes storedDrawing silently, while Drawing
                /// raises "Drawing" only when the bool actually flips.
                /// </summary>
                public bool _Drawing { get { return storedDrawing; } set { storedDrawing = value; } }
                public bool Drawing
                {
                    get { return _Drawing; }
                    set
                    {
                        if (_Drawing != value)
                        {
                            _Drawing = value;
                            NotifyPropertyChanged("Drawing");
                        }
                    }
                }
                public string _DisplayValue { get { return storedDisplayValue; } set { storedDisplayValue = value; } }
                public string DisplayValue
                {
                    get { return _DisplayValue; }
                    set
                    {
                        if (_DisplayValue != value)
                        {
                            _DisplayValue = value;
                            NotifyPropertyChanged("DisplayValue");
                        }
                    }
                }
                /// <summary>
                /// The lifted DateTime? comparison treats null and a date as different, so clearing
                /// a set date raises "Date" once, and clearing it again raises nothing.
                /// </summary>
                public DateTime? _Date { get { return storedDate; } set { storedDate = value; } }
                public DateTime? Date
                {
                    get { return _Date; }
                    set
                    {
                        if (_Date != value)
                        {
                            _Date = value;
                            NotifyPropertyChanged("Date");
                        }
                    }
                }
                /// <summary>
                /// Writes storedBoxDisplayValue without raising any event, so a bound view is not
                /// told about the new value.
                /// </summary>
                public string _BoxDisplayValue { get { return storedBoxDisplayValue; } set { storedBoxDisplayValue = value; } }
            }

        }
    }
}
