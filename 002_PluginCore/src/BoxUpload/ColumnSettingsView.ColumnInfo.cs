/*
 * Acts as the view model for one property cell in a package row, wrapping a PririLorProperty.
 * CreateRow copies the property's string and date into both the editable values and the Box
 * copies, and keeps the source property. The public setters raise PropertyChanged only when the
 * value actually differs. ToBoxProperty turns the edited state back into a new PririLorProperty,
 * choosing which value to send from the source's property type.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PluginCore;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Management;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BoxUpload
{
    public sealed partial class ColumnSettingsView : UserControl
    {
        public sealed partial class PackageSelectorViewModel : INotifyPropertyChanged
        {
            public sealed partial class ColumnInfo : INotifyPropertyChanged
            {
                /// <summary>
                /// Each underscore-prefixed accessor reads and writes the stored value without
                /// notifying; its public twin compares against it first and raises PropertyChanged
                /// only on a real change.
                /// </summary>
                public bool _Drawing { get { return isDrawing; } set { isDrawing = value; } }
                public bool Drawing { get { return _Drawing; } set { if (_Drawing != value) { _Drawing = value; OnPropertyChanged("Drawing"); } } }
                public string _DisplayValue { get { return displayValue; } set { displayValue = value; } }
                public string DisplayValue { get { return _DisplayValue; } set { if (_DisplayValue != value) { _DisplayValue = value; OnPropertyChanged("DisplayValue"); } } }
                public DateTime? _Date { get { return date; } set { date = value; } }
                public DateTime? Date { get { return _Date; } set { if (_Date != value) { _Date = value; OnPropertyChanged("Date"); } } }

                public string _BoxDisplayValue { get { return boxDisplayValue; } set { boxDisplayValue = value; } }
                public string BoxDisplayValue { get { return _BoxDisplayValue; } set { if (_BoxDisplayValue != value) { _BoxDisplayValue = value; OnPropertyChanged("BoxDisplayValue"); } } }

                public DateTime? _BoxDate { get { return boxDate; } set { boxDate = value; } }
                public DateTime? BoxDate { get { return _BoxDate; } set { if (_BoxDate != value) { _BoxDate = value; OnPropertyChanged("BoxDate"); } } }

                public List<string> _DropdownValues { get { return dropdownValues; } set { dropdownValues = value; } }
                /// <summary>
                /// For a List the != test compares references, so assigning a new list notifies,
                /// while changing items inside the same list does not.
                /// </summary>
                public List<string> DropdownValues { get { return _DropdownValues; } set { if (_DropdownValues != value) { _DropdownValues = value; OnPropertyChanged("DropdownValues"); } } }

                public bool _IsReadOnly { get { return isReadOnly; } set { isReadOnly = value; } }
                public bool IsReadOnly { get { return _IsReadOnly; } set { if (_IsReadOnly != value) { _IsReadOnly = value; OnPropertyChanged("IsReadOnly"); } } }

                /// <summary>
                /// Every value is set through the notifying public setters; p must not be null.
                /// </summary>
                public static ColumnInfo CreateRow(PririLorProperty p, bool Drawing)
                {
                    ColumnInfo MPI = new ColumnInfo();
                    MPI.DisplayValue = p.DummyString;
                    MPI.Date = p.DummyDateTime;

                    MPI.DropdownValues = p.DropdownValues;

                    MPI.Drawing = Drawing;
                    // The Box copies start equal to the displayed values, so they keep the loaded
                    // values after DisplayValue or Date is edited, until they are set separately.
                    MPI.BoxDisplayValue = p.DummyString;
                    MPI.BoxDate = p.DummyDateTime;
                    MPI.SourceProperty = p;
                    return MPI;
                }

                /// <summary>
                /// Only PropertyDefinitionMasterID and DummyString are filled on the result; any
                /// other members keep their defaults. SourceProperty must already be set, as
                /// CreateRow does.
                /// </summary>
                public PririLorProperty ToBoxProperty()
                {
                    string s;
                    switch (this.SourceProperty.PropertyType)
                    {
                        case PropertyTypeEnum.Text:
                        case PropertyTypeEnum.Note:
                        case PropertyTypeEnum.Enum:
                            {
                                s = this.DisplayValue;
                                break;
                            }
                        case PropertyTypeEnum.Date:
                        case PropertyTypeEnum.DateTime:
                            {
                                // Date values travel as their tick count in decimal, e.g.
                                // DateTime.MinValue has Ticks 0 and yields "0"; a null Date gives
                                // a null string.
                                s = this.Date?.Ticks.ToString();
                                break;
                            }
                        default:
                            // Any property type other than the five listed cases throws.
                            throw new NotImplementedException();
                    }

                    return new PririLorProperty
                    {
                        PropertyDefinitionMasterID = SourceProperty.PropertyDefinitionMasterID,
                        DummyString = s
                    };
                }
            }
        }
    }
}
