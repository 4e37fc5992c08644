/*
 * Holds nested view-model types for a WPF package selector: status choices, file rows, package
 * records and per-column property values. ListItem is the row type. Each of its notifying setters
 * compares the new value with the stored one and raises PropertyChanged only on a change, while
 * the underscore-prefixed properties write the backing fields silently. ListItem.File builds a
 * PririLorFile from the row's fields and converts each ColumnInfo through ToBoxProperty, so
 * Properties must be set before File is read.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BoxUpload
{
	public sealed partial class ColumnSettingsView : global::System.Windows.Controls.UserControl, IPackageSelectorView
	{
		public sealed partial class PackageSelectorViewModel : global::System.ComponentModel.INotifyPropertyChanged
		{
			public sealed partial class StatusOption : global::System.ComponentModel.INotifyPropertyChanged
			{
				/// <summary>
				/// Raises only when at least one handler is attached. Key and Value below don't
				/// call it, so changes to them are not announced.
				/// </summary>
				public void OnPropertyChanged(string propertyName)
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
					}
				}

				/// <summary>
				/// Plain read and write of statusId, with no change check or event.
				/// </summary>
				public int Key
				{
					get
					{
						return this.statusId;
					}
					set
					{
						this.statusId = value;
					}
				}

				public string Value
				{
					get
					{
						return this.statusName;
					}
					set
					{
						this.statusName = value;
					}
				}
			}

			public sealed class ListItem : global::System.ComponentModel.INotifyPropertyChanged
			{
				/// <summary>
				/// Being private, only ListItem's own setters can raise change events for a row.
				/// </summary>
				private void OnPropertyChanged(string propertyName)
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
					}
				}

				public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

				/// <summary>
				/// Writes name directly without raising PropertyChanged. FileName is the notifying
				/// front for the same field, so code that sets _Name leaves bound views showing the
				/// old value.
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
						// Uses ordinal string comparison: assigning "a.rvt" when the field already
						// holds "a.rvt" raises nothing, while going from null to "" counts as a
						// change and raises.
						if (this._Name != value)
						{
							this._Name = value;
							this.OnPropertyChanged(ResourceStrings.Decode(344074800));
						}
					}
				}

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

				public string Title
				{
					get
					{
						return this._RevitName;
					}
					set
					{
						// Same change-check pattern as FileName, applied to revitName.
						if (this._RevitName != value)
						{
							this._RevitName = value;
							this.OnPropertyChanged(ResourceStrings.Decode(344074785));
						}
					}
				}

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
							this.OnPropertyChanged(ResourceStrings.Decode(344074833));
						}
					}
				}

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
							this.OnPropertyChanged(ResourceStrings.Decode(344074823));
						}
					}
				}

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
							this.OnPropertyChanged(ResourceStrings.Decode(344075498));
						}
					}
				}

				/// <summary>
				/// Accessor pair around assetType, used by the change check in AssetType.
				/// </summary>
				private string GetAssetType()
				{
					return this.assetType;
				}

				private void SetAssetType(string value)
				{
					this.assetType = value;
				}

				public string AssetType
				{
					get
					{
						return this.GetAssetType();
					}
					set
					{
						if (this.GetAssetType() != value)
						{
							this.SetAssetType(value);
							this.OnPropertyChanged(ResourceStrings.Decode(344074865));
						}
					}
				}

				private global::System.Nullable<int> GetSelectedStatus()
				{
					return this.selectedStatus;
				}

				private void SetSelectedStatus(global::System.Nullable<int> value)
				{
					this.selectedStatus = value;
				}

				public global::System.Nullable<int> SelectedStatus
				{
					get
					{
						    return this.GetSelectedStatus();
					}
					set
					{
						// Nullable comparison treats two nulls as equal. Null to null raises
						// nothing, while null to 3 or 3 to null both raise.
						if (!( this.GetSelectedStatus() == value))
						{
							this.SetSelectedStatus(value);
							this.OnPropertyChanged(ResourceStrings.Decode(344075207));
						}
					}
				}

				/// <summary>
				/// Derived from the public MasterId field on each read. Assigning MasterId raises
				/// no event, so a binding on NewToBox does not refresh on its own.
				/// </summary>
				public bool NewToBox
				{
					get
					{
						return this.MasterId == null;
					}
				}

				/// <summary>
				/// Stores into the public StatusCodeRequired field, which File also copies. Writing
				/// that field directly skips the event raised here.
				/// </summary>
				public bool ShowStatusColumn
				{
					get
					{
						return this.StatusCodeRequired;
					}
					set
					{
						if (this.StatusCodeRequired != value)
						{
							this.StatusCodeRequired = value;
							this.OnPropertyChanged(ResourceStrings.Decode(344074783));
						}
					}
				}

				public bool _IsReadOnly
				{
					get
					{
						return this.isReadOnly;
					}
					set
					{
						this.isReadOnly = value;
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
							this.OnPropertyChanged(ResourceStrings.Decode(344075094));
						}
					}
				}

				/// <summary>
				/// Builds a new PririLorFile on every read, so edits made to the returned object
				/// never reach this row. Properties must be assigned first, because Select on a
				/// null list throws ArgumentNullException.
				/// </summary>
				public global::PluginCore.RPC.PririLorFile File
				{
					get
					{
						PririLorFile file = new PririLorFile();
						file.ExternalID = this.ExternalId;
						file.Name = this.FileName;
						file.MasterID = this.MasterId;
						file.AreaFileID = this.AreaFileId;
						file.FolderID = this.FolderId;
						file.ModelFile = this.ModelFile;
						// Each ColumnInfo becomes a box property in a new list, kept in collection
						// order. An empty collection gives an empty list.
						file.Properties = this.Properties.Select(property => property.ToBoxProperty()).ToList();
						// Copies the nullable status as it is, so a row with no status choice
						// sends null.
						file.SelectedStatusID = this.SelectedStatus;
						file.StatusCodeRequired = this.StatusCodeRequired;
						file.Path = this.Path;
						return file;
					}
				}

				/// <summary>
				/// Raises on every assignment, even when the same list instance is assigned again.
				/// Item changes inside the list are left to NotifyingCollection.
				/// </summary>
				public NotifyingCollection<PackageSelectorViewModel.ColumnInfo> Properties
				{
					get
					{
						return this.properties;
					}
					set
					{
						this.properties = value;
						this.OnPropertyChanged(ResourceStrings.Decode(344075037));
					}
				}

				/// <summary>
				/// Like Properties, this raises on every assignment, including when the same
				/// instance is assigned again.
				/// </summary>
				public NotifyingCollection<PackageSelectorViewModel.StatusOption> SelectableStatuses
				{
					get
					{
						return this.selectableStatuses;
					}
					set
					{
						this.selectableStatuses = value;
						this.OnPropertyChanged(ResourceStrings.Decode(344075258));
					}
				}

				/// <summary>
				/// Public field copied straight into File.ExternalID. Assigning it raises no event.
				/// </summary>
				public string ExternalId;

				private string name;

				private string revitName;

				private string boxFileName;

				private string version;

				private string path;

				private string assetType;

				private global::System.Nullable<int> selectedStatus;

				/// <summary>
				/// Nullable ids that pass through unchanged to FolderID, MasterID and AreaFileID. A
				/// null MasterId is what makes NewToBox true.
				/// </summary>
				public global::System.Nullable<int> FolderId;

				public global::System.Nullable<int> MasterId;

				public global::System.Nullable<int> AreaFileId;

				public bool ModelFile;

				public bool StatusCodeRequired;

				private bool isReadOnly;

				private NotifyingCollection<PackageSelectorViewModel.ColumnInfo> properties;

				private NotifyingCollection<PackageSelectorViewModel.StatusOption> selectableStatuses;
			}

			/// <summary>
			/// Pairs a package name with an optional id. Neither member raises change events.
			/// </summary>
			public sealed class ColumnRecord
			{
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

				public global::System.Nullable<int> PackageId;

				private string packageName;
			}

			public sealed partial class ColumnInfo : global::System.ComponentModel.INotifyPropertyChanged
			{
				public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

				/// <summary>
				/// Public, so outside code can raise a change for any property name on a column.
				/// </summary>
				public void OnPropertyChanged(string propertyName)
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
					}
				}

				public PririLorProperty SourceProperty;

				private bool isDrawing;

				/// <summary>
				/// Together with date, this forms one value-and-date pair. boxDisplayValue and
				/// boxDate form a second pair of the same shape.
				/// </summary>
				private string displayValue;

				private global::System.Nullable<global::System.DateTime> date;

				private string boxDisplayValue;

				private global::System.Nullable<global::System.DateTime> boxDate;

				private global::System.Collections.Generic.List<string> dropdownValues;

				private bool isReadOnly;
			}
		}
	}
}
