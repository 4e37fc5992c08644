/*
 * Holds editable property values for the wizard's asset grid and converts edited values back into
 * properties for saving. PropertyItem exposes each value through two properties: an
 * underscore-prefixed one that reads and writes the backing field silently, and a notifying one
 * that raises a change notification only when the value actually differs. Create fills a new item
 * from a PririLorProperty, and ToBoxProperty turns the edited value back into a property that
 * carries only the definition ID and a string. Each small matcher class keeps one object in a
 * field and exposes a predicate that compares against it, so the predicate can be passed to list
 * searches.
 */
#pragma warning disable CA1416 // Validate platform compatibility
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;

namespace SetupWizard
{
    public sealed partial class AssetGridView : UserControl, IWizardPage
    {
        public sealed partial class ColumnViewModel : INotifyPropertyChanged
        {
            public sealed partial class PropertyItem : INotifyPropertyChanged
            {
                /// <summary>
                /// Assigning this property stores the value without raising any notification;
                /// BoxDate adds the change check and the notification on top of it.
                /// </summary>
                public DateTime? _BoxDate
                {
                    get
                    {
                        return dateValue;
                    }
                    set
                    {
                        dateValue = value;
                    }
                }

                public DateTime? BoxDate
                {
                    get
                    {
                        return _BoxDate;
                    }
                    set
                    {
                        // Nullable comparison treats null as equal to null, so assigning null
                        // twice raises nothing.
                        if (_BoxDate != value)
                        {
                            _BoxDate = value;
                            this.RaisePropertyChanged(StringTable.cxg(-417497819));
                        }
                    }
                }

                public List<string> _DropdownValues
                {
                    get
                    {
                        return dropdownValues;
                    }
                    set
                    {
                        dropdownValues = value;
                    }
                }

                public List<string> DropdownValues
                {
                    get
                    {
                        return _DropdownValues;
                    }
                    set
                    {
                        // Lists are compared by reference, so assigning a new list with identical
                        // contents still raises a notification, while changing the current list in
                        // place raises none.
                        if (_DropdownValues != value)
                        {
                            _DropdownValues = value;
                            this.RaisePropertyChanged(StringTable.cxg(-417498081));
                        }
                    }
                }

                public bool _IsReadOnly
                {
                    get
                    {
                        return isDirty;
                    }
                    set
                    {
                        isDirty = value;
                    }
                }

                /// <summary>
                /// Code that writes _IsReadOnly directly skips this notification, so bound controls
                /// are not refreshed.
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
                            this.RaisePropertyChanged(StringTable.cxg(-417497880));
                        }
                    }
                }

                public static PropertyItem Create(PririLorProperty property, bool drawing)
                {
                    // The displayed and the box string and date both start from the same source
                    // values, and ItemProperty must be set because ToBoxProperty reads its type
                    // and ID.
                    PropertyItem element = new PropertyItem() { DisplayValue = property.DummyString, Date = property.DummyDateTime, DropdownValues = property.DropdownValues };
                    element.ItemProperty = property;
                    element.Drawing = drawing;
                    element.BoxDisplayValue = property.DummyString;
                    element.BoxDate = property.DummyDateTime;
                    return element;
                }

                public PririLorProperty ToBoxProperty()
                {
                    string value;
                    // Only text, enum, note, date and datetime properties are supported; any other
                    // type throws NotSupportedException.
                    switch (ItemProperty.PropertyType)
                    {
                        case PropertyTypeEnum.Text:
                        case PropertyTypeEnum.Enum:
                        case PropertyTypeEnum.Note:
                            value = DisplayValue;
                            break;
                        case PropertyTypeEnum.Date:
                        case PropertyTypeEnum.DateTime:
                            DateTime? date = Date;
                            // Dates are written as a decimal tick count, so one second after
                            // DateTime.MinValue becomes "10000000", and a missing date becomes a
                            // null string.
                            value = date.HasValue ? date.GetValueOrDefault().Ticks.ToString() : null;
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                    // The result holds only the definition ID and the converted value; its other
                    // members keep their defaults.
                    return new PririLorProperty() { PropertyDefinitionMasterID = ItemProperty.PropertyDefinitionMasterID, DummyString = value };
                }
            }

            /// <summary>
            /// Every item built here gets a drawing flag that is the inverse of the source file's
            /// ModelFile flag.
            /// </summary>
            internal sealed class FilePropertyFactory
            {
                public PririLorFile SourceFile;

                internal bool MatchesSelectedStatus(KeyValueIntString status)
                {
                    // A status counts as selected when its key equals the file's SelectedStatusID.
                    return status.Key == SourceFile.SelectedStatusID;
                }

                internal PropertyItem BuildItemForProperty(PririLorProperty property)
                {
                    return PropertyItem.Create(property, !SourceFile.ModelFile);
                }

                internal PropertyItem BuildItemForPropertyAlt(PririLorProperty property)
                {
                    return PropertyItem.Create(property, !SourceFile.ModelFile);
                }
            }
        }

        /// <summary>
        /// Properties and columns are matched only by PropertyDefinitionMasterID.
        /// </summary>
        private sealed class PropertyToColumnMatcher
        {
            public PririLorColumn Column;

            internal bool MatchesColumn(PririLorProperty property)
            {
                return property.PropertyDefinitionMasterID == Column.PropertyDefinitionMasterID;
            }
        }

        private sealed class ColumnToPropertyMatcher
        {
            public ColumnViewModel.PropertyItem Item;

            internal bool MatchesProperty(PririLorColumn column)
            {
                return column.PropertyDefinitionMasterID == Item.ItemProperty.PropertyDefinitionMasterID;
            }
        }

        private sealed class ExtensionFilter2
        {
            public PririLorFile SourceFile;

            internal bool FileNameEndsWith(string suffix)
            {
                // The single-argument EndsWith overload compares using the current culture and is
                // case-sensitive.
                return SourceFile.Name.EndsWith(suffix);
            }
        }

        private sealed class PropertyKeyMatcher
        {
            public ColumnViewModel.BoxFileViewModel KeyHolder;

            /// <summary>
            /// A key matches when its myp value equals the holder's ExternalId.
            /// </summary>
            internal bool MatchesKey(global::ExportOptions.ItemKey key)
            {
                return key.myp == KeyHolder.ExternalId;
            }
        }
    }
}
#pragma warning restore CA1416 // Validate platform compatibility
