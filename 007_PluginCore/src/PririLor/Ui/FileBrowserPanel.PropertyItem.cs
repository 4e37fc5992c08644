/*
 * Wraps a PririLorProperty as a bindable item and turns it back into a property. FromProperty
 * fills both the display values and the separate box values from the property and keeps the
 * source. ToProperty later builds a new property from the edited display value or date. Each
 * public setter raises a change notification only when the value really changes.
 */
using PluginCore.RPC;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PririLor.Ui
{
	public sealed partial class FileBrowserPanel : UserControl, IMappingHost
	{
		public sealed partial class DataModels : INotifyPropertyChanged
		{
			public sealed partial class PropertyItem : INotifyPropertyChanged
			{
				public string BoxDisplayValue
				{
					get
					{
						return this._BoxDisplayValue;
					}
					set
					{
						// Strings are compared by value, so setting the same text again raises no
						// notification.
						if (this._BoxDisplayValue != value)
						{
							this._BoxDisplayValue = value;
							this.NotifyPropertyChanged("BoxDisplayValue");
						}
					}
				}

				/// <summary>
				/// Reads and writes boxDate directly and raises no notification.
				/// </summary>
				public DateTime? _BoxDate
				{
					get
					{
						return this.boxDate;
					}
					set
					{
						this.boxDate = value;
					}
				}

				public DateTime? BoxDate
				{
					get
					{
						return this._BoxDate;
					}
					set
					{
						DateTime? dateTime = this._BoxDate;
						DateTime? dateTime2 = value;
						// A change means one side is null and the other is not, or both have dates
						// that differ. Two nulls count as equal. For example, null to a date
						// notifies, but setting the same date again does not.
						bool flag = !(dateTime.HasValue == dateTime2.HasValue) || (dateTime.HasValue && dateTime.GetValueOrDefault() != dateTime2.GetValueOrDefault());
						if (flag)
						{
							this._BoxDate = value;
							this.NotifyPropertyChanged("BoxDate");
						}
					}
				}

				public List<string> _DropdownValues
				{
					get
					{
						return this.dropdownValues;
					}
					set
					{
						this.dropdownValues = value;
					}
				}

				public List<string> DropdownValues
				{
					get
					{
						return this._DropdownValues;
					}
					set
					{
						// Lists are compared by reference. A new list with the same items still
						// notifies, while changing the current list in place raises nothing.
						bool flag = this._DropdownValues != value;
						if (flag)
						{
							this._DropdownValues = value;
							this.NotifyPropertyChanged("DropdownValues");
						}
					}
				}

				/// <summary>
				/// Backed by extraFlag and raises no notification.
				/// </summary>
				public bool _IsReadOnly
				{
					get
					{
						return this.extraFlag;
					}
					set
					{
						this.extraFlag = value;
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
						bool flag = this._IsReadOnly != value;
						if (flag)
						{
							this._IsReadOnly = value;
							this.NotifyPropertyChanged("IsReadOnly");
						}
					}
				}

				/// <summary>
				/// The box values start equal to the display values. DropdownValues holds the
				/// property's own list reference.
				/// </summary>
				public static FileBrowserPanel.DataModels.PropertyItem FromProperty(PririLorProperty property, bool drawing)
				{
					FileBrowserPanel.DataModels.PropertyItem item = new FileBrowserPanel.DataModels.PropertyItem();
					item.DisplayValue = property.DummyString;
					item.Date = property.DummyDateTime;
					item.DropdownValues = property.DropdownValues;
					item.SourceProperty = property;
					item.Drawing = drawing;
					item.BoxDisplayValue = property.DummyString;
					item.BoxDate = property.DummyDateTime;
					return item;
				}

				/// <summary>
				/// SourceProperty must be set, as FromProperty does. The result carries only
				/// PropertyDefinitionMasterID and the new DummyString. Box values are not used.
				/// </summary>
				public PririLorProperty ToProperty()
				{
					PropertyTypeEnum propertyType = this.SourceProperty.PropertyType;
					string dummyString;
					PropertyTypeEnum propertyTypeEnum = propertyType;
					if ((propertyTypeEnum == PropertyTypeEnum.Text || propertyTypeEnum == PropertyTypeEnum.Note) || propertyTypeEnum == PropertyTypeEnum.Enum)
					{
						dummyString = this.DisplayValue;
					}
					else
					{
						// Any type other than Text, Note, Enum, Date or DateTime throws.
						bool flag = propertyTypeEnum != PropertyTypeEnum.Date && propertyTypeEnum != PropertyTypeEnum.DateTime;
						if (flag)
						{
							throw new NotSupportedException();
						}
						DateTime? date = this.Date;
						// A date is stored as its Ticks count in decimal text, or as null when no
						// date is set.
						dummyString = ((date != null) ? date.GetValueOrDefault().Ticks.ToString() : null);
					}
					return new PririLorProperty
					{
						PropertyDefinitionMasterID = this.SourceProperty.PropertyDefinitionMasterID,
						DummyString = dummyString
					};
				}
			}

			/// <summary>
			/// Holds an optional package id and a name, with no change notification.
			/// </summary>
			public sealed class UploadPackage
			{
				public int? PackageId;

				private string packageName;

				public string PackageName
				{
					get
					{
						return this.packageName;
					}
					set
					{
						this.packageName = value;
					}
				}
			}
		}
	}
}
