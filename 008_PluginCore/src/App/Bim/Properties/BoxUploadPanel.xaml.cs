/*
 * Wraps one server-side property record as a bindable row item that raises change notifications,
 * then turns it back into a record carrying only the definition ID and a string value.
 * FromProperty fills two parallel sets of values from the same record: DisplayValue and Date, and
 * the Box-prefixed copies. ToBoxProperty reads only DisplayValue and Date, and picks the string
 * form by the original record's PropertyType. FromProperty must run first, because ToBoxProperty
 * reads BoxProperty and only FromProperty sets it.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
namespace App.Bim.Properties {
    public sealed partial class BoxUploadPanel : System.Windows.Controls.UserControl, IWizardPage {
        public sealed partial class FileModels : System.ComponentModel.INotifyPropertyChanged {
            public sealed partial class PropertyItem : System.ComponentModel.INotifyPropertyChanged {
                /// <summary>
                /// The setter raises a notification only when the new string differs by value.
                /// Assigning the same text again stays silent.
                /// </summary>
                public System.String DisplayValue { get {
                    return this._DisplayValue;
                } set {
                    if ((this._DisplayValue != value)) {
                        this._DisplayValue = value;
                        this.RaisePropertyChanged("DisplayValue");
                    }
                } }
                /// <summary>
                /// Passes reads and writes straight through to StartDate. Date stores its value
                /// here.
                /// </summary>
                public System.Nullable<System.DateTime> _Date {
                    get {
                        return this.StartDate;
                    }
                    set {
                        this.StartDate = value;
                    }
                }
                /// <summary>
                /// Lifted nullable comparison: null to null is equal and raises nothing, while null
                /// to a value counts as a change.
                /// </summary>
                public System.Nullable<System.DateTime> Date { get {
                    return this._Date;
                } set {
                    if ((this._Date != value)) {
                        this._Date = value;
                        this.RaisePropertyChanged("Date");
                    }
                } }
                /// <summary>
                /// Passes reads and writes through to TextValue. This keeps the record's text apart
                /// from DisplayValue.
                /// </summary>
                public System.String _BoxDisplayValue {
                    get {
                        return this.TextValue;
                    }
                    set {
                        this.TextValue = value;
                    }
                }
                public System.String BoxDisplayValue { get {
                    return this._BoxDisplayValue;
                } set {
                    if ((this._BoxDisplayValue != value)) {
                        this._BoxDisplayValue = value;
                        this.RaisePropertyChanged("BoxDisplayValue");
                    }
                } }
                /// <summary>
                /// Passes reads and writes through to EndDate. This keeps the record's date apart
                /// from Date.
                /// </summary>
                public System.Nullable<System.DateTime> _BoxDate {
                    get {
                        return this.EndDate;
                    }
                    set {
                        this.EndDate = value;
                    }
                }
                public System.Nullable<System.DateTime> BoxDate { get {
                    return this._BoxDate;
                } set {
                    if ((this._BoxDate != value)) {
                        this._BoxDate = value;
                        this.RaisePropertyChanged("BoxDate");
                    }
                } }
                /// <summary>
                /// Passes through to Tags. DropdownValues compares lists by reference, so mutating
                /// the same list raises no notification, while a new list with equal contents does.
                /// </summary>
                public System.Collections.Generic.List<System.String> _DropdownValues {
                    get {
                        return this.Tags;
                    }
                    set {
                        this.Tags = value;
                    }
                }
                public System.Collections.Generic.List<System.String> DropdownValues { get {
                    return this._DropdownValues;
                } set {
                    if ((this._DropdownValues != value)) {
                        this._DropdownValues = value;
                        this.RaisePropertyChanged("DropdownValues");
                    }
                } }
                /// <summary>
                /// Passes through to IsSelected. FromProperty never sets it, so it keeps whatever
                /// default the backing member has.
                /// </summary>
                public System.Boolean _IsReadOnly {
                    get {
                        return this.IsSelected;
                    }
                    set {
                        this.IsSelected = value;
                    }
                }
                public System.Boolean IsReadOnly { get {
                    return this._IsReadOnly;
                } set {
                    if ((this._IsReadOnly != value)) {
                        this._IsReadOnly = value;
                        this.RaisePropertyChanged("IsReadOnly");
                    }
                } }
                /// <summary>
                /// The initializer sets DisplayValue, Date and DropdownValues through their
                /// notifying setters before the remaining members are assigned.
                /// </summary>
                public static BoxUploadPanel.FileModels.PropertyItem FromProperty(
                PluginCore.RPC.PririLorProperty property,
                System.Boolean drawing) {
                    var item = new BoxUploadPanel.FileModels.PropertyItem() {
                        DisplayValue = property.DummyString,
                        Date = property.DummyDateTime,
                        DropdownValues = property.DropdownValues
                    };
                    // ToBoxProperty depends on this reference for both the type switch and the
                    // definition ID.
                    item.BoxProperty = property;
                    item.Drawing = drawing;
                    // Gives the Box-prefixed pair the same starting text and date as DisplayValue
                    // and Date.
                    item.BoxDisplayValue = property.DummyString;
                    item.BoxDate = property.DummyDateTime;
                    return item;
                }
                /// <summary>
                /// Returns a new record, not the stored BoxProperty, and copies only the definition
                /// ID and one string value.
                /// </summary>
                public PluginCore.RPC.PririLorProperty ToBoxProperty() {
                    switch (this.BoxProperty.PropertyType) {
                        case PluginCore.RPC.PropertyTypeEnum.Text:
                        case PluginCore.RPC.PropertyTypeEnum.Note:
                            return new PluginCore.RPC.PririLorProperty {
                                PropertyDefinitionMasterID = this.BoxProperty.PropertyDefinitionMasterID,
                                DummyString = this.DisplayValue
                            };
                        case PluginCore.RPC.PropertyTypeEnum.Date:
                        case PluginCore.RPC.PropertyTypeEnum.DateTime:
                            // Encodes the date as its tick count in decimal. For example, one
                            // second past DateTime.MinValue gives "10000000". A null Date yields a
                            // null string, not an empty one.
                            return new PluginCore.RPC.PririLorProperty {
                                PropertyDefinitionMasterID = this.BoxProperty.PropertyDefinitionMasterID,
                                DummyString = this.Date?.Ticks.ToString()
                            };
                        // Enum values travel as the chosen display text, like Text and Note do.
                        case PluginCore.RPC.PropertyTypeEnum.Enum:
                            return new PluginCore.RPC.PririLorProperty {
                                PropertyDefinitionMasterID = this.BoxProperty.PropertyDefinitionMasterID,
                                DummyString = this.DisplayValue
                            };
                        // Any other property type stops the conversion with NotSupportedException,
                        // so callers must handle or avoid those types.
                        default:
                            throw new NotSupportedException();
                    }
                }
            }
        }
    }
}
