/*
 * Holds the bindable state of the upload panel's file rows. FileUploadItem exposes name, version,
 * path, asset type, status and read-only flags; each public setter stores into a backing field and
 * calls muq with a looked-up string, but only when the value actually differs. Its File getter
 * copies that state, plus every PropertyItem converted through ToBoxProperty, into a fresh
 * PririLorFile. PropertyItem keeps a PririLorProperty next to a Drawing flag that raises
 * PropertyChanged when it flips. StatusOption pairs an integer key with display text.
 */
using System.Windows.Controls;
using PluginCore.RPC;
using System.Linq;
using System.Collections.Generic;
using System;
using System.ComponentModel;

namespace App.Bim.Properties
{
    public sealed partial class BoxUploadPanel
    {
        public sealed partial class FileModels : INotifyPropertyChanged
        {
            public sealed partial class FileUploadItem : System.ComponentModel.INotifyPropertyChanged
            {
                /// <summary>
                /// Raw access to boxFileName: the setter writes without comparing or calling muq,
                /// so assigning here changes the value silently, while BoxFileName is the path that
                /// notifies.
                /// </summary>
                public string _BoxFileName
                {
                    get
                    {
                        return boxFileName;
                    }
                    set
                    {
                        this.boxFileName = value;
                    }
                }
                public string BoxFileName
                {
                    get
                    {
                        return _BoxFileName;
                    }
                    set
                    {
                        // String equality guards the call to muq. Setting the same text, or null
                        // over null, does nothing, while "a" to "A" counts as a change because the
                        // comparison is case-sensitive.
                        if (_BoxFileName != value)
                        {
                            _BoxFileName = value;
                            muq(Strings.fbt(-144818157));
                        }
                    }
                }
                /// <summary>
                /// Same silent-write pattern as _BoxFileName, here over version; _Path below
                /// follows it as well.
                /// </summary>
                public string _Version
                {
                    get
                    {
                        return version;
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
                        return _Version;
                    }
                    set
                    {
                        if (_Version != value)
                        {
                            _Version = value;
                            muq(Strings.fbt(-144818171));
                        }
                    }
                }
                public string _Path
                {
                    get
                    {
                        return path;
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
                        return _Path;
                    }
                    set
                    {
                        if (_Path != value)
                        {
                            _Path = value;
                            muq(Strings.fbt(-144816472));
                        }
                    }
                }
                private string GetAssetType()
                {
                    return assetType;
                }
                private void SetAssetType(string newAssetType)
                {
                    assetType = newAssetType;
                }
                /// <summary>
                /// Reads and writes go through GetAssetType and SetAssetType rather than the field,
                /// but the flow matches the other notifying setters: compare, store, then call muq
                /// once.
                /// </summary>
                public string AssetType
                {
                    get
                    {
                        return GetAssetType();
                    }
                    set
                    {
                        if (GetAssetType() != value)
                        {
                            SetAssetType(value);
                            muq(Strings.fbt(-144818125));
                        }
                    }
                }
                private Nullable<int> GetSelectedStatus()
                {
                    return selectedStatus;
                }
                private void SetSelectedStatus(Nullable<int> newSelectedStatus)
                {
                    selectedStatus = newSelectedStatus;
                }
                public Nullable<int> SelectedStatus
                {
                    get
                    {
                        return GetSelectedStatus();
                    }
                    set
                    {
                        // This is a lifted nullable comparison. Null to null is equal and skipped,
                        // while null to 3, 3 to 4 and 3 to null all count as changes and reach
                        // muq.
                        if (GetSelectedStatus() != value)
                        {
                            SetSelectedStatus(value);
                            muq(Strings.fbt(-144817787));
                        }
                    }
                }
                /// <summary>
                /// Computed on every read from masterId with no field of its own: true exactly when
                /// masterId holds no value.
                /// </summary>
                public bool NewToBox
                {
                    get
                    {
                        return masterId.HasValue == false;
                    }
                }
                /// <summary>
                /// Shares the statusCodeRequired field with File, so toggling this flag also
                /// changes the StatusCodeRequired copied into each PririLorFile built afterwards.
                /// </summary>
                public bool ShowStatusColumn
                {
                    get
                    {
                        return statusCodeRequired;
                    }
                    set
                    {
                        if (statusCodeRequired != value)
                        {
                            statusCodeRequired = value;
                            muq(Strings.fbt(-144818083));
                        }
                    }
                }
                public bool _IsReadOnly
                {
                    get
                    {
                        return isReadOnly;
                    }
                    set
                    {
                        this.isReadOnly = value;
                    }
                }
                /// <summary>
                /// Notifying wrapper over _IsReadOnly; assignments made straight to _IsReadOnly
                /// skip both the comparison and muq.
                /// </summary>
                public bool IsReadOnly
                {
                    get
                    {
                        return _IsReadOnly;
                    }
                    set
                    {
                        if (_IsReadOnly != value)
                        {
                            _IsReadOnly = value;
                            muq(Strings.fbt(-144817900));
                        }
                    }
                }
                /// <summary>
                /// Builds a new PririLorFile on every read. Edits to the returned object do not
                /// flow back into this item, and two reads give two distinct objects.
                /// </summary>
                public PluginCore.RPC.PririLorFile File
                {
                    get
                    {
                        PluginCore.RPC.PririLorFile de = new PluginCore.RPC.PririLorFile() { ExternalID = ExternalId, Name = FileName, MasterID = masterId, AreaFileID = areaFileId, FolderID = folderId, ModelFile = mul };
                        // Converts each PropertyItem through ToBoxProperty into a new list that
                        // keeps the same order; if Properties is null, Select throws
                        // ArgumentNullException.
                        de.Properties = this.Properties.Select(item => item.ToBoxProperty()).ToList();
                        // Copied as is, so a row with no status chosen passes its null straight
                        // through.
                        de.SelectedStatusID = SelectedStatus;
                        de.StatusCodeRequired = statusCodeRequired;
                        de.Path = Path;
                        return de;
                    }
                }
                public ObservableList<PropertyItem> Properties
                {
                    get
                    {
                        return properties;
                    }
                    set
                    {
                        // Unlike the scalar setters there is no equality check, so assigning the
                        // same list again still calls muq; items added to the existing list never
                        // pass through this setter.
                        properties = value;
                        muq(Strings.fbt(-144817825));
                    }
                }
                public ObservableList<StatusOption> SelectableStatuses
                {
                    get
                    {
                        return selectableStatuses;
                    }
                    set
                    {
                        // Same unconditional pattern as Properties: muq runs on every assignment,
                        // whether or not the list changed.
                        selectableStatuses = value;
                        muq(Strings.fbt(-144817736));
                    }
                }
            }
            /// <summary>
            /// Pairs an integer Key with display text Value. Its setters store without raising
            /// PropertyChanged, so listeners are not told when an existing option is edited in
            /// place.
            /// </summary>
            public sealed class StatusOption : System.ComponentModel.INotifyPropertyChanged
            {
                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
                /// <summary>
                /// Sends this instance as sender and the given name as the property name; with no
                /// subscribers attached the call does nothing.
                /// </summary>
                public void RaisePropertyChanged(string propertyName)
                {
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                    }
                }
                private int key;
                public int Key
                {
                    get
                    {
                        return key;
                    }
                    set
                    {
                        key = value;
                    }
                }
                private string valueText;
                public string Value
                {
                    get
                    {
                        return valueText;
                    }
                    set
                    {
                        valueText = value;
                    }
                }
            }
            public sealed partial class PropertyItem : System.ComponentModel.INotifyPropertyChanged
            {
                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
                public void RaisePropertyChanged(string propertyName)
                {
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                    }
                }
                /// <summary>
                /// A public field rather than a property, so assigning it raises no
                /// PropertyChanged.
                /// </summary>
                public PluginCore.RPC.PririLorProperty BoxProperty;
                private bool drawing;
                /// <summary>
                /// Silent access to drawing; writes here bypass the comparison and the event raised
                /// by Drawing.
                /// </summary>
                public bool _Drawing
                {
                    get
                    {
                        return drawing;
                    }
                    set
                    {
                        drawing = value;
                    }
                }
                /// <summary>
                /// Raises PropertyChanged through RaisePropertyChanged only when the flag flips.
                /// For example, setting true twice from false notifies once.
                /// </summary>
                public bool Drawing
                {
                    get
                    {
                        return _Drawing;
                    }
                    set
                    {
                        if (_Drawing != value)
                        {
                            _Drawing = value;
                            RaisePropertyChanged(Strings.fbt(-144817913));
                        }
                    }
                }
                private string displayValue;
                /// <summary>
                /// Direct access to displayValue; writes through this property raise no
                /// PropertyChanged.
                /// </summary>
                public string _DisplayValue
                {
                    get
                    {
                        return displayValue;
                    }
                    set
                    {
                        displayValue = value;
                    }
                }
                private DateTime? StartDate;
                private string TextValue;
                private DateTime? EndDate;
                private List<string> Tags;
                private bool IsSelected;
            }
        }
    }
}
