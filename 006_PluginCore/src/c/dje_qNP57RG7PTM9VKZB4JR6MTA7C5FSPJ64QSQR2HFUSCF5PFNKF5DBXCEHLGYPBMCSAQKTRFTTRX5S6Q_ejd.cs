/*
 * View-model types nested in a WPF UserControl. ayx models one file row and ayz one property row;
 * each stores values and raises INotifyPropertyChanged so bindings refresh. ayw holds small
 * converters from RPC key/value pairs. On ayx and ayz, each public wrapper setter compares the
 * incoming value with the stored one, writes through an underscore-named or Get/Set accessor, and
 * raises PropertyChanged with a name from pw.fiw. Writing an underscore accessor directly stores
 * the value without raising anything. ayx.File reads the current state into a new PririLorFile, so
 * it should be read after edits are finished.
 */
#pragma warning disable
using System.Linq;

namespace c
{
    public sealed partial class dje_qNP57RG7PTM9VKZB4JR6MTA7C5FSPJ64QSQR2HFUSCF5PFNKF5DBXCEHLGYPBMCSAQKTRFTTRX5S6Q_ejd : System.Windows.Controls.UserControl, ge
    {
        public sealed partial class ayu : System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// File row shown in the control. Public n-fields (ndo, ndw, ndx, ndy, ndz, nea) are
            /// written directly and raise no events themselves. The File property is where they are
            /// joined with the notifying properties into an RPC object.
            /// </summary>
            public sealed class ayx : System.ComponentModel.INotifyPropertyChanged
            {
                /// <summary>
                /// Backing delegate for the PropertyChanged event; it is null when nothing is
                /// subscribed, and the add and remove accessors below swap it atomically.
                /// </summary>
                private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                /// <summary>
                /// Sent out as ExternalID by File.
                /// </summary>
                public string ndo;
                private string name;
                private string revitName;
                private string boxFileName;
                private string version;
                private string path;
                private string assetType;
                private System.Nullable<int> selectedStatus;
                public System.Nullable<int> ndw;
                /// <summary>
                /// Null here makes NewToBox true; the same value is sent as MasterID by File.
                /// </summary>
                public System.Nullable<int> ndx;
                public System.Nullable<int> ndy;
                public bool ndz;
                /// <summary>
                /// Shared by ShowStatusColumn and File's StatusCodeRequired, so toggling the column
                /// also changes what is sent.
                /// </summary>
                public bool nea;
                private bool isReadOnly;
                private atp<dje_qNP57RG7PTM9VKZB4JR6MTA7C5FSPJ64QSQR2HFUSCF5PFNKF5DBXCEHLGYPBMCSAQKTRFTTRX5S6Q_ejd.ayu.ayz> properties;
                private atp<dje_qNP57RG7PTM9VKZB4JR6MTA7C5FSPJ64QSQR2HFUSCF5PFNKF5DBXCEHLGYPBMCSAQKTRFTTRX5S6Q_ejd.ayu.ayv> selectableStatuses;
                /// <summary>
                /// Used by every notifying setter of ayx; with no subscribers it does nothing, so
                /// setting values before any binding attaches is harmless.
                /// </summary>
                private void OnPropertyChanged(string propertyName)
                {
                    if (this.propertyChanged != null)
                    {
                        var handler = this.propertyChanged;
                        handler.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                    }
                }
                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
                    // Lock-free subscribe: read the current delegate, combine the new handler into
                    // a copy, and publish it with CompareExchange only if the field still holds
                    // what was read. If another thread changed it meanwhile, retry with the value
                    // just seen, so no concurrent subscription is lost.
                    add {
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler2;
                        do {
                            propertyChangedEventHandler2 = propertyChangedEventHandler;
                            System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(propertyChangedEventHandler2, value);
                            propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref propertyChanged, value2, propertyChangedEventHandler2);
                        }
                        while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
                    }
                    // Same compare-and-swap retry loop as add, but with Delegate.Remove. Removing
                    // a handler that was never added leaves the list as it was.
                    remove {
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler2;
                        do {
                            propertyChangedEventHandler2 = propertyChangedEventHandler;
                            System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(propertyChangedEventHandler2, value);
                            propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref propertyChanged, value2, propertyChangedEventHandler2);
                        }
                        while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
                    }
                }
                /// <summary>
                /// Raw accessor for the name; setting it stores the value without notification.
                /// FileName is the notifying wrapper.
                /// </summary>
                public string _Name {
                    get {
                        return name;
                    }
                    set {
                        name = value;
                    }
                }
                public string FileName {
                    get {
                        return _Name;
                    }
                    set {
                        // String != compares by value and is case-sensitive, so "a" to "A" raises
                        // an event, and null to "" also counts as a change.
                        if (_Name != value) {
                            _Name = value;
                            OnPropertyChanged(pw.fiw(1487009512));
                        }
                    }
                }
                /// <summary>
                /// Raw accessor for the title; Title is the notifying view. Title is not copied
                /// into File.
                /// </summary>
                public string _RevitName {
                    get {
                        return revitName;
                    }
                    set {
                        revitName = value;
                    }
                }
                public string Title {
                    get {
                        return _RevitName;
                    }
                    set {
                        if (_RevitName != value) {
                            _RevitName = value;
                            OnPropertyChanged(pw.fiw(1487009529));
                        }
                    }
                }
                /// <summary>
                /// Raw accessor; BoxFileName is the notifying view. Neither is carried into the
                /// File result.
                /// </summary>
                public string _BoxFileName {
                    get {
                        return boxFileName;
                    }
                    set {
                        boxFileName = value;
                    }
                }
                public string BoxFileName {
                    get {
                        return _BoxFileName;
                    }
                    set {
                        if (_BoxFileName != value) {
                            _BoxFileName = value;
                            OnPropertyChanged(pw.fiw(1487009417));
                        }
                    }
                }
                /// <summary>
                /// Raw accessor for version text; Version is the notifying wrapper and is not sent
                /// by File.
                /// </summary>
                public string _Version {
                    get {
                        return version;
                    }
                    set {
                        version = value;
                    }
                }
                public string Version {
                    get {
                        return _Version;
                    }
                    set {
                        if (_Version != value) {
                            _Version = value;
                            OnPropertyChanged(pw.fiw(1487009439));
                        }
                    }
                }
                /// <summary>
                /// Raw accessor for the path; the Path wrapper notifies, and File copies Path into
                /// the RPC object.
                /// </summary>
                public string _Path {
                    get {
                        return path;
                    }
                    set {
                        path = value;
                    }
                }
                public string Path {
                    get {
                        return _Path;
                    }
                    set {
                        if (_Path != value) {
                            _Path = value;
                            OnPropertyChanged(pw.fiw(1487007794));
                        }
                    }
                }
                /// <summary>
                /// AssetType uses private get/set methods instead of a raw property, so only this
                /// class can bypass its notification.
                /// </summary>
                private string GetAssetType() {
                    return assetType;
                }
                private void SetAssetType(string value) {
                    assetType = value;
                }
                public string AssetType {
                    get {
                        return GetAssetType();
                    }
                    set {
                        if (GetAssetType() != value) {
                            SetAssetType(value);
                            OnPropertyChanged(pw.fiw(1487009449));
                        }
                    }
                }
                /// <summary>
                /// Backing accessors for the nullable status id sent by File as SelectedStatusID.
                /// </summary>
                private System.Nullable<int> GetSelectedStatus() {
                    return selectedStatus;
                }
                private void SetSelectedStatus(System.Nullable<int> value) {
                    selectedStatus = value;
                }
                public System.Nullable<int> SelectedStatus {
                    get {
                        return GetSelectedStatus();
                    }
                    set {
                        // Lifted nullable comparison: null to null is equal and raises nothing,
                        // null to 2 differs and raises, 2 to 2 raises nothing.
                        if (GetSelectedStatus() != value) {
                            SetSelectedStatus(value);
                            OnPropertyChanged(pw.fiw(1487009567));
                        }
                    }
                }
                /// <summary>
                /// Computed from ndx on each read, with no setter and no event of its own, so a
                /// bound view sees a new ndx only when it reads again.
                /// </summary>
                public bool NewToBox {
                    get {
                        return !ndx.HasValue;
                    }
                }
                /// <summary>
                /// Wrapper over the public field nea; assigning nea directly changes this value
                /// without an event.
                /// </summary>
                public bool ShowStatusColumn {
                    get {
                        return nea;
                    }
                    set {
                        if (nea != value) {
                            nea = value;
                            OnPropertyChanged(pw.fiw(1487009479));
                        }
                    }
                }
                /// <summary>
                /// Raw read-only flag; IsReadOnly notifies. The flag is not sent by File.
                /// </summary>
                public bool _IsReadOnly {
                    get {
                        return isReadOnly;
                    }
                    set {
                        isReadOnly = value;
                    }
                }
                public bool IsReadOnly {
                    get {
                        return _IsReadOnly;
                    }
                    set {
                        if (_IsReadOnly != value) {
                            _IsReadOnly = value;
                            OnPropertyChanged(pw.fiw(1487009678));
                        }
                    }
                }
                /// <summary>
                /// Builds a new PririLorFile on each read, mapping ExternalID from ndo, Name from
                /// FileName, MasterID from ndx, AreaFileID from ndy, FolderID from ndw and
                /// ModelFile from ndz. Later edits to the row do not reach an object already
                /// returned.
                /// </summary>
                public PluginCore.RPC.PririLorFile File {
                    get {
                        PluginCore.RPC.PririLorFile a = new PluginCore.RPC.PririLorFile {
                            ExternalID = ndo,
                            Name = FileName,
                            MasterID = ndx,
                            AreaFileID = ndy,
                            FolderID = ndw,
                            ModelFile = ndz
                        };
                        // b refers to the same object as a, so the Properties assigned through b
                        // and the fields set through a end up on the one returned instance.
                        PluginCore.RPC.PririLorFile b = a;
                        // The property list is rebuilt from this.Properties on every read, so each
                        // access yields a fresh PririLorProperty list; a null Properties collection
                        // makes this read throw.
                        b.Properties = (from dje_qNP57RG7PTM9VKZB4JR6MTA7C5FSPJ64QSQR2HFUSCF5PFNKF5DBXCEHLGYPBMCSAQKTRFTTRX5S6Q_ejd.ayu.ayz property in this.Properties
                                        select property.ney()).ToList<PluginCore.RPC.PririLorProperty>();
                        // Status, status-code flag and path are set after the property list; none
                        // of them depends on it.
                        a.SelectedStatusID = SelectedStatus;
                        a.StatusCodeRequired = nea;
                        a.Path = Path;
                        return a;
                    }
                }
                /// <summary>
                /// Setter raises PropertyChanged on every assignment, even when the same collection
                /// is set again, with no equality check.
                /// </summary>
                public atp<dje_qNP57RG7PTM9VKZB4JR6MTA7C5FSPJ64QSQR2HFUSCF5PFNKF5DBXCEHLGYPBMCSAQKTRFTTRX5S6Q_ejd.ayu.ayz> Properties {
                    get {
                        return properties;
                    }
                    set {
                        properties = value;
                        OnPropertyChanged(pw.fiw(1487009733));
                    }
                }
                /// <summary>
                /// Like Properties, assignment always notifies. ayw.ndk is the helper that turns
                /// RPC int/string pairs into ayv entries for such a list.
                /// </summary>
                public atp<dje_qNP57RG7PTM9VKZB4JR6MTA7C5FSPJ64QSQR2HFUSCF5PFNKF5DBXCEHLGYPBMCSAQKTRFTTRX5S6Q_ejd.ayu.ayv> SelectableStatuses {
                    get {
                        return selectableStatuses;
                    }
                    set {
                        selectableStatuses = value;
                        OnPropertyChanged(pw.fiw(1487009570));
                    }
                }
            }
            public sealed partial class ayz : System.ComponentModel.INotifyPropertyChanged
            {
                /// <summary>
                /// Backing delegate for this row's PropertyChanged event.
                /// </summary>
                private System.ComponentModel.PropertyChangedEventHandler nem;
                /// <summary>
                /// RPC property object held by this row; it is public and is set by callers.
                /// </summary>
                public PluginCore.RPC.PririLorProperty nen;
                private bool neo;
                private string nep;
                private System.Nullable<System.DateTime> neq;
                private string ner;
                private System.Nullable<System.DateTime> nes;
                private System.Collections.Generic.List<string> net;
                private bool neu;
                /// <summary>
                /// Same compare-and-swap subscribe/unsubscribe loop as ayx, over nem.
                /// </summary>
                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
                    add {
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = nem;
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler2;
                        do {
                            propertyChangedEventHandler2 = propertyChangedEventHandler;
                            System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(propertyChangedEventHandler2, value);
                            propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref nem, value2, propertyChangedEventHandler2);
                        }
                        while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
                    }
                    remove {
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = nem;
                        System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler2;
                        do {
                            propertyChangedEventHandler2 = propertyChangedEventHandler;
                            System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(propertyChangedEventHandler2, value);
                            propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref nem, value2, propertyChangedEventHandler2);
                        }
                        while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
                    }
                }
                /// <summary>
                /// Public, unlike ayx's notifier, so code outside the class can raise
                /// PropertyChanged for any name. It does nothing when there are no subscribers.
                /// </summary>
                public void nev(string propertyName) {
                    if (this.nem != null)
                    {
                        var handler = this.nem;
                        handler.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                    }
                }
                /// <summary>
                /// Raw flag accessor; Drawing is the notifying wrapper.
                /// </summary>
                public bool _Drawing {
                    get {
                        return neo;
                    }
                    set {
                        neo = value;
                    }
                }
                public bool Drawing {
                    get {
                        return _Drawing;
                    }
                    set {
                        if (_Drawing != value) {
                            _Drawing = value;
                            nev(pw.fiw(1487009693));
                        }
                    }
                }
                /// <summary>
                /// Raw display text; DisplayValue notifies on change.
                /// </summary>
                public string _DisplayValue {
                    get {
                        return nep;
                    }
                    set {
                        nep = value;
                    }
                }
                public string DisplayValue {
                    get {
                        return _DisplayValue;
                    }
                    set {
                        if (_DisplayValue != value) {
                            _DisplayValue = value;
                            nev(pw.fiw(1487009748));
                        }
                    }
                }
                /// <summary>
                /// Raw nullable date; Date is the notifying wrapper.
                /// </summary>
                public System.Nullable<System.DateTime> _Date {
                    get {
                        return neq;
                    }
                    set {
                        neq = value;
                    }
                }
                public System.Nullable<System.DateTime> Date {
                    get {
                        return _Date;
                    }
                    set {
                        // DateTime equality compares ticks only, so a new value that differs only
                        // in DateTimeKind counts as unchanged and raises no event. Null to a date,
                        // or a date to null, does raise.
                        if (_Date != value) {
                            _Date = value;
                            nev(pw.fiw(1487009609));
                        }
                    }
                }
                /// <summary>
                /// Raw accessor for BoxDisplayValue, stored in ner.
                /// </summary>
                public string _BoxDisplayValue {
                    get {
                        return ner;
                    }
                    set {
                        ner = value;
                    }
                }
                public string BoxDisplayValue {
                    get {
                        return _BoxDisplayValue;
                    }
                    set {
                        // Only a changed string raises, so repeated identical writes from a
                        // binding stay silent.
                        if (_BoxDisplayValue != value) {
                            _BoxDisplayValue = value;
                            nev(pw.fiw(1487009465));
                        }
                    }
                }
            }
            [System.Serializable]
            internal sealed partial class ayw
            {
                /// <summary>
                /// Projects a string pair to its Value and drops the key; a null pair throws.
                /// </summary>
                internal string ndj(PluginCore.RPC.KeyValueStringString pair) {
                    string result = pair.Value;
                    return result;
                }
                /// <summary>
                /// Copies Key and Value from an RPC int/string pair into a new ayv, giving each
                /// call a separate instance that is not linked back to the source pair.
                /// </summary>
                internal dje_qNP57RG7PTM9VKZB4JR6MTA7C5FSPJ64QSQR2HFUSCF5PFNKF5DBXCEHLGYPBMCSAQKTRFTTRX5S6Q_ejd.ayu.ayv ndk(PluginCore.RPC.KeyValueIntString pair) {
                    dje_qNP57RG7PTM9VKZB4JR6MTA7C5FSPJ64QSQR2HFUSCF5PFNKF5DBXCEHLGYPBMCSAQKTRFTTRX5S6Q_ejd.ayu.ayv status = new dje_qNP57RG7PTM9VKZB4JR6MTA7C5FSPJ64QSQR2HFUSCF5PFNKF5DBXCEHLGYPBMCSAQKTRFTTRX5S6Q_ejd.ayu.ayv();
                    status.Key = pair.Key;
                    status.Value = pair.Value;
                    return status;
                }
            }
        }
    }
}
