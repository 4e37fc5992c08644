/*
 * Holds the view models behind a package-selection wizard page: per-file rows and per-property
 * rows that WPF binds to through INotifyPropertyChanged. A factory turns each RPC property into a
 * PropertyItemViewModel. FromProperty seeds both the editable value and a parallel Box copy from
 * the same source fields. ToProperty later turns the edited value back into a new RPC property
 * keyed by the source's master ID. Each bindable property writes a public backing member and
 * raises PropertyChanged only when the value differs, so writes must go through the public
 * property for the UI to refresh.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace App.Revit.Ui
{
    public sealed partial class PackageSelectionPage : UserControl, IWizardPage
    {
        #region PropertyModels
        public sealed partial class PropertyModels : INotifyPropertyChanged
        {
            internal sealed partial class PropertyItemFactory
            {
                /// <summary>
                /// Builds a row for one property, with the Drawing flag set to the negation of
                /// CadFile.ModelFile at the moment of the call.
                /// </summary>
                internal PropertyItemViewModel CreateItem(PluginCore.RPC.PririLorProperty property)
                {
                    return PropertyItemViewModel.FromProperty(property, !CadFile.ModelFile);
                }

                /// <summary>
                /// Behaves exactly like CreateItem: it also calls FromProperty, so the result
                /// shares the same SourceProperty and DropdownValues list rather than holding a
                /// separate copy of them.
                /// </summary>
                internal PropertyItemViewModel CreateItemCopy(PluginCore.RPC.PririLorProperty property)
                {
                    return PropertyItemViewModel.FromProperty(property, !CadFile.ModelFile);
                }
            }

            #region PropertyItemViewModel
            public sealed class PropertyItemViewModel : INotifyPropertyChanged
            {
                /// <summary>
                /// Sends the given name to any subscribers; with no handler attached the call does
                /// nothing.
                /// </summary>
                public void RaisePropertyChanged(string propertyname)
                {
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
                }

                #region NPC
                public event PropertyChangedEventHandler PropertyChanged;
                #endregion NPC

                /// <summary>
                /// The property this row was built from; ToProperty reads its PropertyType and
                /// PropertyDefinitionMasterID, so it must be set before ToProperty runs.
                /// </summary>
                public PluginCore.RPC.PririLorProperty SourceProperty;

                #region Drawing
                /// <summary>
                /// Setting this backing member directly skips the change notification that the
                /// Drawing setter raises; the same holds for every underscore-prefixed member
                /// below.
                /// </summary>
                public bool _Drawing { get; set; }
                public bool Drawing
                {
                    get { return _Drawing; }
                    // The inequality check stops a notification when the same value is assigned
                    // again.
                    set { if (_Drawing != value) { _Drawing = value; RaisePropertyChanged("Drawing"); } }
                }
                #endregion Drawing

                #region DisplayValue
                public string _DisplayValue { get; set; }
                public string DisplayValue
                {
                    get { return _DisplayValue; }
                    set { if (_DisplayValue != value) { _DisplayValue = value; RaisePropertyChanged("DisplayValue"); } }
                }
                #endregion DisplayValue
                #region Date
                public DateTime? _Date { get; set; }
                public DateTime? Date
                {
                    get { return _Date; }
                    // Nullable comparison treats null as equal only to null, so clearing a date
                    // that is already null raises nothing.
                    set { if (_Date != value) { _Date = value; RaisePropertyChanged("Date"); } }
                }
                #endregion Date

                #region BoxDisplayValue
                /// <summary>
                /// BoxDisplayValue and BoxDate start equal to DisplayValue and Date, which keeps a
                /// second copy of the source value next to the editable one.
                /// </summary>
                public string _BoxDisplayValue { get; set; }
                public string BoxDisplayValue
                {
                    get { return _BoxDisplayValue; }
                    set { if (_BoxDisplayValue != value) { _BoxDisplayValue = value; RaisePropertyChanged("BoxDisplayValue"); } }
                }
                #endregion BoxDisplayValue
                #region BoxDate
                public DateTime? _BoxDate { get; set; }
                public DateTime? BoxDate
                {
                    get { return _BoxDate; }
                    set { if (_BoxDate != value) { _BoxDate = value; RaisePropertyChanged("BoxDate"); } }
                }
                #endregion BoxDate

                #region DropdownValues
                public List<string> _DropdownValues { get; set; }
                public List<string> DropdownValues
                {
                    get { return _DropdownValues; }
                    // This compares references, so adding items to the same list raises no
                    // notification; only assigning a different list instance does.
                    set { if (_DropdownValues != value) { _DropdownValues = value; RaisePropertyChanged("DropdownValues"); } }
                }
                #endregion DropdownValues

                #region IsReadOnly
                public bool _IsReadOnly { get; set; }
                public bool IsReadOnly
                {
                    get { return _IsReadOnly; }
                    set { if (_IsReadOnly != value) { _IsReadOnly = value; RaisePropertyChanged("IsReadOnly"); } }
                }
                #endregion IsReadOnly

                /// <summary>
                /// The three values in the initializer go through their public setters, so each
                /// raises PropertyChanged, but no handler can be attached yet on a new object.
                /// </summary>
                public static PropertyItemViewModel FromProperty(PluginCore.RPC.PririLorProperty p, bool drawing)
                {
                    var bp = new PropertyItemViewModel()
                    {
                        DisplayValue = p.DummyString,
                        Date = p.DummyDateTime,
                        DropdownValues = p.DropdownValues,
                    };
                    bp.SourceProperty = p;
                    bp.Drawing = drawing;
                    bp.BoxDisplayValue = p.DummyString;
                    bp.BoxDate = p.DummyDateTime;

                    return bp;
                }
                /// <summary>
                /// Picks the string to send back from the source property's type and returns a
                /// fresh property holding only the master ID and that string; every other field
                /// keeps its default.
                /// </summary>
                public PluginCore.RPC.PririLorProperty ToProperty()
                {
                    string strVal;
                    switch (SourceProperty.PropertyType)
                    {
                        case PluginCore.RPC.PropertyTypeEnum.Text:
                        case PluginCore.RPC.PropertyTypeEnum.Note:
                            strVal = DisplayValue;
                            break;
                        // Dates are sent as the tick count in decimal text: a Date one day after
                        // DateTime.MinValue gives "864000000000", and a null Date gives a null
                        // string.
                        case PluginCore.RPC.PropertyTypeEnum.Date:
                        case PluginCore.RPC.PropertyTypeEnum.DateTime:
                            var dt = Date;
                            strVal = dt.HasValue ? dt.Value.Ticks.ToString() : null;
                            break;
                        case PluginCore.RPC.PropertyTypeEnum.Enum:
                            strVal = DisplayValue;
                            break;
                        // Any property type not listed above throws, so a new type in
                        // PropertyTypeEnum needs its own case before ToProperty can handle it.
                        default:
                            throw new NotSupportedException();
                    }
                    return new PluginCore.RPC.PririLorProperty() {
                        PropertyDefinitionMasterID = SourceProperty.PropertyDefinitionMasterID,
                        DummyString = strVal
                    };
                }
            }
            #endregion PropertyItemViewModel

            public sealed partial class FileItemViewModel : INotifyPropertyChanged
            {
                private void RaisePropertyChanged(string propertyname)
                {
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
                }

                #region NPC
                public event PropertyChangedEventHandler PropertyChanged;
                #endregion NPC

                #region FileName
                /// <summary>
                /// FileName stores its value in _Name, and Title below stores its value in
                /// _RevitName.
                /// </summary>
                public string _Name { get; set; }
                public string FileName
                {
                    get { return _Name; }
                    set { if (_Name != value) { _Name = value; RaisePropertyChanged("FileName"); } }
                }
                #endregion FileName
                #region Title
                public string _RevitName { get; set; }
                public string Title
                {
                    get { return _RevitName; }
                    set { if (_RevitName != value) { _RevitName = value; RaisePropertyChanged("Title"); } }
                }
                #endregion Title
                #region BoxFileName
                public string _BoxFileName { get; set; }

                public string BoxFileName
                {
                    get { return _BoxFileName; }
                    set { if (_BoxFileName != value) { _BoxFileName = value; RaisePropertyChanged("BoxFileName"); } }
                }
                #endregion BoxFileName

                #region Version
                public string _Version { get; set; }

                public string Version
                {
                    get { return _Version; }
                    set { if (_Version != value) { _Version = value; RaisePropertyChanged("Version"); } }
                }
                #endregion Version

                #region Path
                public string _Path { get; set; }
                /// <summary>
                /// Fully addressable path to the file
                /// </summary>
                public string Path
                {
                    get { return _Path; }
                    set { if (_Path != value) { _Path = value; RaisePropertyChanged("Path"); } }
                }
                #endregion Path
                #region AssetType
                private string assetType;
                /// <summary>
                /// AssetType reads and writes its field only through these two helpers, so any
                /// change to how the field is stored belongs here.
                /// </summary>
                private string GetAssetType() { return assetType; }
                private void SetAssetType(string value) { assetType = value; }
                public string AssetType
                {
                    get { return GetAssetType(); }
                    set { if (GetAssetType() != value) { SetAssetType(value); RaisePropertyChanged("AssetType"); } }
                }
                #endregion AssetType

                #region SelectedStatus
                /// <summary>
                /// Null means no status has been chosen; null is equal only to null, so assigning
                /// null again raises nothing.
                /// </summary>
                private int? selectedStatus;
                private int? GetSelectedStatus() { return selectedStatus; }
                private void SetSelectedStatus(int? value) { selectedStatus = value; }
                public int? SelectedStatus
                {
                    get { return GetSelectedStatus(); }
                    set { if (GetSelectedStatus() != value) { SetSelectedStatus(value); RaisePropertyChanged("SelectedStatus"); } }
                }
                #endregion SelectedStatus

                #region NewToBox
                /// <summary>
                /// True whenever BoxId is null; BoxId is a plain field, so changing it raises no
                /// notification for NewToBox, and bindings show the new value only when they read
                /// it again.
                /// </summary>
                public bool NewToBox { get { return !BoxId.HasValue; } }
                #endregion NewToBox
                #region ShowStatusColumn

                /// <summary>
                /// This public field can be written directly, and doing so skips the
                /// ShowStatusColumn notification.
                /// </summary>
                public bool showStatusColumn;
                public bool ShowStatusColumn
                {
                    get { return showStatusColumn; }
                    set { if (showStatusColumn != value) { showStatusColumn = value; RaisePropertyChanged("ShowStatusColumn"); } }
                }
                #endregion ShowStatusColumn

                #region IsReadOnly
                public bool _IsReadOnly { get; set; }

                public bool IsReadOnly
                {
                    get { return _IsReadOnly; }
                    set { if (_IsReadOnly != value) { _IsReadOnly = value; RaisePropertyChanged("IsReadOnly"); } }
                }
                #endregion IsReadOnly

                /// <summary>
                /// These members are plain fields with no change notification, and WPF data binding
                /// cannot bind to fields, so they carry identity and selection state for code
                /// rather than for the view.
                /// </summary>
                public string ItemKey;
                public int? RevitId;
                /// <summary>
                /// Null here is what makes NewToBox true.
                /// </summary>
                public int? BoxId;
                public int? ParentId;
                public bool IsSelected;
                private ChoiceList<PropertyItemViewModel> Items;
                private ChoiceList<EntryItem> Entries;
            }
        }
        #endregion PropertyModels
    }
}
