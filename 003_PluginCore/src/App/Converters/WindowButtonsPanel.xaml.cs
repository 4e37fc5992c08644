/*
 * Nested view-model classes behind a wizard panel hold one editable row per file and one per file
 * property, and turn those rows into RPC objects. Each notifying property raises PropertyChanged
 * only when the new value differs from the stored one. Its underscore-named twin (or private
 * Read/Write pair) reads and writes the same field without raising anything. FileItem.File builds
 * a fresh PririLorFile on every read and converts each PropertyItem through ToBoxProperty.
 * PropertyItem rows are made by CreateRow, which seeds both the display values and the Box values
 * from the same source property.
 */
using System.Linq;
using System.Windows.Controls;

namespace App.Converters
{
    public sealed partial class WindowButtonsPanel : UserControl, IWizardPage
    {
        public sealed partial class PropertyModels : System.ComponentModel.INotifyPropertyChanged
        {
            public sealed partial class FileItem : System.ComponentModel.INotifyPropertyChanged
            {
                /// <summary>
                /// Reads and writes the name field directly and raises no event, so assigning here
                /// instead of FileName leaves bound controls showing the old value.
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

                public string FileName
                {
                    get
                    {
                        return this._Name;
                    }
                    set
                    {
                        // String != compares by value, so assigning an equal string, or null over
                        // null, raises no event.
                        if (this._Name != value)
                        {
                            this._Name = value;
                            this.OnPropertyChanged("FileName");
                        }
                    }
                }

                /// <summary>
                /// Raw accessor for the field behind Title; like the other underscore properties it
                /// skips notification.
                /// </summary>
                public string _RevitName
                {
                    get
                    {
                        return this.revitName;
                    }
                    set
                    {
                        this.revitName = value;
                    }
                }

                /// <summary>
                /// Title is not copied into the object File builds, so edits to it stay in this
                /// view model.
                /// </summary>
                public string Title
                {
                    get
                    {
                        return this._RevitName;
                    }
                    set
                    {
                        if (this._RevitName != value)
                        {
                            this._RevitName = value;
                            this.OnPropertyChanged("Title");
                        }
                    }
                }

                /// <summary>
                /// Raw accessor for the field behind BoxFileName, with no notification.
                /// </summary>
                public string _BoxFileName
                {
                    get
                    {
                        return this.boxFileName;
                    }
                    set
                    {
                        this.boxFileName = value;
                    }
                }

                /// <summary>
                /// BoxFileName, like Title and Version, is not copied into the object File builds.
                /// </summary>
                public string BoxFileName
                {
                    get
                    {
                        return this._BoxFileName;
                    }
                    set
                    {
                        if (this._BoxFileName != value)
                        {
                            this._BoxFileName = value;
                            this.OnPropertyChanged("BoxFileName");
                        }
                    }
                }

                /// <summary>
                /// Raw accessor for the field behind Version, with no notification.
                /// </summary>
                public string _Version
                {
                    get
                    {
                        return this.version;
                    }
                    set
                    {
                        this.version = value;
                    }
                }

                public string Version
                {
                    get
                    {
                        return this._Version;
                    }
                    set
                    {
                        if (this._Version != value)
                        {
                            this._Version = value;
                            this.OnPropertyChanged("Version");
                        }
                    }
                }

                /// <summary>
                /// Raw accessor for the field behind Path; File reads the notifying Path, which
                /// returns the same field.
                /// </summary>
                public string _Path
                {
                    get
                    {
                        return this.path;
                    }
                    set
                    {
                        this.path = value;
                    }
                }

                public string Path
                {
                    get
                    {
                        return this._Path;
                    }
                    set
                    {
                        if (this._Path != value)
                        {
                            this._Path = value;
                            this.OnPropertyChanged("Path");
                        }
                    }
                }

                /// <summary>
                /// ReadAssetType and WriteAssetType act as the silent accessors for AssetType,
                /// playing the part the underscore properties play elsewhere.
                /// </summary>
                private string ReadAssetType()
                {
                    return this.assetTypeName;
                }

                private void WriteAssetType(string value)
                {
                    this.assetTypeName = value;
                }

                public string AssetType
                {
                    get
                    {
                        return this.ReadAssetType();
                    }
                    set
                    {
                        if (this.ReadAssetType() != value)
                        {
                            this.WriteAssetType(value);
                            // The event name comes from a resource lookup rather than a literal,
                            // so a binding on AssetType refreshes only if that lookup yields the
                            // name the binding expects.
                            this.OnPropertyChanged(ResourceStrings.jym(259014597));
                        }
                    }
                }

                /// <summary>
                /// Silent accessors for the nullable status id; use SelectedStatus when bound
                /// controls must update.
                /// </summary>
                private System.Nullable<int> ReadSelectedStatus()
                {
                    return this.selectedStatusId;
                }

                private void WriteSelectedStatus(System.Nullable<int> value)
                {
                    this.selectedStatusId = value;
                }

                public System.Nullable<int> SelectedStatus
                {
                    get
                    {
                        return this.ReadSelectedStatus();
                    }
                    set
                    {
                        System.Nullable<int> nullable = this.ReadSelectedStatus();
                        System.Nullable<int> nullable2 = value;
                        // Both the value and its nullness are compared, because GetValueOrDefault
                        // maps null to 0. For example, going from null to 0 gives 0 == 0 but
                        // different HasValue, so the event fires. Going from 5 to 5 fires nothing.
                        if ((nullable.GetValueOrDefault() != nullable2.GetValueOrDefault()) || (nullable.HasValue != nullable2.HasValue))
                        {
                            this.WriteSelectedStatus(value);
                            this.OnPropertyChanged("SelectedStatus");
                        }
                    }
                }

                /// <summary>
                /// Worked out on each read from MasterId, with no setter and no event of its own. A
                /// row with no MasterId counts as new.
                /// </summary>
                public bool NewToBox
                {
                    get
                    {
                        return !this.MasterId.HasValue;
                    }
                }

                /// <summary>
                /// Backed by statusCodeRequired, the same field File sends as StatusCodeRequired.
                /// Toggling the column therefore also changes what is sent.
                /// </summary>
                public bool ShowStatusColumn
                {
                    get
                    {
                        return this.statusCodeRequired;
                    }
                    set
                    {
                        if (this.statusCodeRequired != value)
                        {
                            this.statusCodeRequired = value;
                            this.OnPropertyChanged("ShowStatusColumn");
                        }
                    }
                }

                /// <summary>
                /// Raw accessor for the file-level read-only flag. PropertyItem has its own
                /// separate flag, and nothing here copies one into the other.
                /// </summary>
                public bool _IsReadOnly
                {
                    get
                    {
                        return this.readOnly;
                    }
                    set
                    {
                        this.readOnly = value;
                    }
                }

                public bool IsReadOnly
                {
                    get
                    {
                        return this._IsReadOnly;
                    }
                    set
                    {
                        if (this._IsReadOnly != value)
                        {
                            this._IsReadOnly = value;
                            this.OnPropertyChanged("IsReadOnly");
                        }
                    }
                }

                /// <summary>
                /// Builds a new object on every read, so changes made to the returned instance are
                /// not kept.
                /// </summary>
                public PluginCore.RPC.PririLorFile File
                {
                    get
                    {
                        // Name takes FileName, and Properties is rebuilt through ToBoxProperty. If
                        // Properties is null, Select throws. If any row has an unsupported
                        // property type, the NotSupportedException ends the whole read.
                        return new PluginCore.RPC.PririLorFile
                        {
                            ExternalID = this.ExternalId,
                            Name = FileName,
                            MasterID = this.MasterId,
                            AreaFileID = this.areaFileId,
                            FolderID = this.folderId,
                            ModelFile = this.modelFile,
                            Properties = this.Properties.Select(id => id.ToBoxProperty()).ToList(),
                            SelectedStatusID = SelectedStatus,
                            StatusCodeRequired = this.statusCodeRequired,
                            Path = Path
                        };
                    }
                }

                /// <summary>
                /// Unlike the scalar properties, this setter raises the event even when the same
                /// list instance is assigned again.
                /// </summary>
                public ObservableList<PropertyItem> Properties
                {
                    get
                    {
                        return this.propertyItems;
                    }
                    set
                    {
                        this.propertyItems = value;
                        this.OnPropertyChanged("Properties");
                    }
                }

                /// <summary>
                /// Holds the key and text pairs offered for status, and like Properties it notifies
                /// on every assignment without comparing.
                /// </summary>
                public ObservableList<KeyValueItem> SelectableStatuses
                {
                    get
                    {
                        return this.selectableStatusItems;
                    }
                    set
                    {
                        this.selectableStatusItems = value;
                        this.OnPropertyChanged("SelectableStatuses");
                    }
                }
            }

            /// <summary>
            /// One row per file property. Each row keeps the user's value in DisplayValue or Date
            /// and a parallel Box copy, which CreateRow starts out equal.
            /// </summary>
            public sealed class PropertyItem : System.ComponentModel.INotifyPropertyChanged
            {
                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

                /// <summary>
                /// ToBoxProperty reads PropertyType and PropertyDefinitionMasterID from this field.
                /// A row built without CreateRow must set it first, or the conversion throws
                /// NullReferenceException.
                /// </summary>
                public PluginCore.RPC.PririLorProperty SourceProperty;

                /// <summary>
                /// Backing fields for the notifying properties below; each is read and written
                /// directly by an underscore accessor.
                /// </summary>
                private bool drawing;

                private string displayText;

                private System.Nullable<System.DateTime> dateValue;

                private string boxDisplayText;

                private System.Nullable<System.DateTime> boxDateValue;

                private System.Collections.Generic.List<string> dropdownOptions;

                private bool readOnlyFlag;

                /// <summary>
                /// Raises the event only when at least one handler is attached. A row with no bound
                /// view does nothing.
                /// </summary>
                public void OnPropertyChanged(string text)
                {
                    if ((object)this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(text));
                    }
                }

                public bool _Drawing
                {
                    get
                    {
                        return this.drawing;
                    }
                    set
                    {
                        this.drawing = value;
                    }
                }

                /// <summary>
                /// Set from CreateRow's isDrawing argument. ToBoxProperty ignores it.
                /// </summary>
                public bool Drawing
                {
                    get
                    {
                        return this._Drawing;
                    }
                    set
                    {
                        if (this._Drawing != value)
                        {
                            this._Drawing = value;
                            this.OnPropertyChanged("Drawing");
                        }
                    }
                }

                /// <summary>
                /// Raw accessor for the text value that ToBoxProperty sends for Text, Enum and Note
                /// properties.
                /// </summary>
                public string _DisplayValue
                {
                    get
                    {
                        return this.displayText;
                    }
                    set
                    {
                        this.displayText = value;
                    }
                }

                public string DisplayValue
                {
                    get
                    {
                        return this._DisplayValue;
                    }
                    set
                    {
                        if (this._DisplayValue != value)
                        {
                            this._DisplayValue = value;
                            this.OnPropertyChanged("DisplayValue");
                        }
                    }
                }

                public System.Nullable<System.DateTime> _Date
                {
                    get
                    {
                        return this.dateValue;
                    }
                    set
                    {
                        this.dateValue = value;
                    }
                }

                public System.Nullable<System.DateTime> Date
                {
                    get
                    {
                        return this._Date;
                    }
                    set
                    {
                        System.Nullable<System.DateTime> nullable = this._Date;
                        System.Nullable<System.DateTime> nullable2 = value;
                        // If both sides have the same nullness, an event fires only when both hold
                        // a date and the dates differ; null to null is silent. If the nullness
                        // differs, it always fires. DateTime != compares ticks only, so two values
                        // that differ only in Kind count as equal.
                        if (nullable.HasValue == nullable2.HasValue ? nullable.HasValue && nullable.GetValueOrDefault() != nullable2.GetValueOrDefault() : true)
                        {
                            this._Date = value;
                            this.OnPropertyChanged("Date");
                        }
                    }
                }

                /// <summary>
                /// Raw accessor for the Box copy of the text. ToBoxProperty never reads it.
                /// </summary>
                public string _BoxDisplayValue
                {
                    get
                    {
                        return this.boxDisplayText;
                    }
                    set
                    {
                        this.boxDisplayText = value;
                    }
                }

                public string BoxDisplayValue
                {
                    get
                    {
                        return this._BoxDisplayValue;
                    }
                    set
                    {
                        if (this._BoxDisplayValue != value)
                        {
                            this._BoxDisplayValue = value;
                            this.OnPropertyChanged("BoxDisplayValue");
                        }
                    }
                }

                /// <summary>
                /// Raw accessor for the Box copy of the date, with no notification.
                /// </summary>
                public System.Nullable<System.DateTime> _BoxDate
                {
                    get
                    {
                        return this.boxDateValue;
                    }
                    set
                    {
                        this.boxDateValue = value;
                    }
                }

                public System.Nullable<System.DateTime> BoxDate
                {
                    get
                    {
                        return this._BoxDate;
                    }
                    set
                    {
                        System.Nullable<System.DateTime> nullable = this._BoxDate;
                        System.Nullable<System.DateTime> nullable2 = value;
                        // Same rule as Date: a change in nullness always notifies, while two dates
                        // notify only if their ticks differ.
                        if (nullable.HasValue == nullable2.HasValue ? nullable.HasValue && nullable.GetValueOrDefault() != nullable2.GetValueOrDefault() : true)
                        {
                            this._BoxDate = value;
                            this.OnPropertyChanged("BoxDate");
                        }
                    }
                }

                /// <summary>
                /// Raw accessor for the list of choices offered for the property.
                /// </summary>
                public System.Collections.Generic.List<string> _DropdownValues
                {
                    get
                    {
                        return this.dropdownOptions;
                    }
                    set
                    {
                        this.dropdownOptions = value;
                    }
                }

                public System.Collections.Generic.List<string> DropdownValues
                {
                    get
                    {
                        return this._DropdownValues;
                    }
                    set
                    {
                        // Compared by reference, so a new list with the same contents still
                        // notifies. Adding to or removing from the current list raises nothing.
                        if ((object)this._DropdownValues != (object)value)
                        {
                            this._DropdownValues = value;
                            this.OnPropertyChanged("DropdownValues");
                        }
                    }
                }

                /// <summary>
                /// Raw accessor for the row's own read-only flag. CreateRow never sets it, so new
                /// rows start editable.
                /// </summary>
                public bool _IsReadOnly
                {
                    get
                    {
                        return this.readOnlyFlag;
                    }
                    set
                    {
                        this.readOnlyFlag = value;
                    }
                }

                public bool IsReadOnly
                {
                    get
                    {
                        return this._IsReadOnly;
                    }
                    set
                    {
                        if (this._IsReadOnly != value)
                        {
                            this._IsReadOnly = value;
                            this.OnPropertyChanged("IsReadOnly");
                        }
                    }
                }

                /// <summary>
                /// The initializer calls the notifying setters on a fresh instance, which has no
                /// handlers yet, so no events escape. DropdownValues shares the source's list
                /// instance rather than a copy, and the Box pair starts equal to the display pair.
                /// </summary>
                public static PropertyItem CreateRow(PluginCore.RPC.PririLorProperty item, bool isDrawing)
                {
                    return new PropertyItem
                    {
                        DisplayValue = item.DummyString,
                        Date = item.DummyDateTime,
                        DropdownValues = item.DropdownValues,
                        SourceProperty = item,
                        Drawing = isDrawing,
                        BoxDisplayValue = item.DummyString,
                        BoxDate = item.DummyDateTime
                    };
                }

                /// <summary>
                /// Builds a new property that carries only the definition id and a single string
                /// value; every other field of the source is left out.
                /// </summary>
                public PluginCore.RPC.PririLorProperty ToBoxProperty()
                {
                    string dummyString;
                    switch (this.SourceProperty.PropertyType)
                    {
                        case PluginCore.RPC.PropertyTypeEnum.Text:
                        case PluginCore.RPC.PropertyTypeEnum.Enum:
                        case PluginCore.RPC.PropertyTypeEnum.Note:
                            // Text-like types send the display text as is, including null.
                            dummyString = DisplayValue;
                            break;
                        case PluginCore.RPC.PropertyTypeEnum.Date:
                        case PluginCore.RPC.PropertyTypeEnum.DateTime:
                            System.Nullable<System.DateTime> nullable = Date;
                            // A date is sent as its Ticks count in decimal, so DateTime.MinValue
                            // becomes "0". A missing date becomes null, not an empty string. The
                            // Box date is not used.
                            dummyString = (nullable.HasValue ? nullable.GetValueOrDefault().Ticks.ToString() : null);
                            break;
                        default:
                            // Any other PropertyType ends the conversion, and through File's
                            // Select it also ends building the file.
                            throw new System.NotSupportedException();
                    }
                    return new PluginCore.RPC.PririLorProperty
                    {
                        PropertyDefinitionMasterID = this.SourceProperty.PropertyDefinitionMasterID,
                        DummyString = dummyString
                    };
                }
            }

            public sealed partial class KeyValueItem : System.ComponentModel.INotifyPropertyChanged
            {
                /// <summary>
                /// KeyValueItem pairs an integer key with status text; a list of them makes up
                /// FileItem.SelectableStatuses.
                /// </summary>
                private System.ComponentModel.PropertyChangedEventHandler propertyChanged;

                private int key;

                private string statusText;
            }
        }
    }
}
