/*
 * Holds the bindable row state behind the asset grid. BoxFileViewModel keeps a file's name,
 * version, path, asset type, chosen status, read-only flag, property items and status choices, and
 * its File getter packs that state into a new PririLorFile. PropertyItem keeps one property's
 * display text, date and drawing flag, and StatusOption and FilterItem are plain key/name pairs.
 * Most setters raise PropertyChanged only when the value differs, but the two collection setters
 * raise on every assignment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Markup;
using PririLorFile = PluginCore.RPC.PririLorFile;
using PririLorProperty = PluginCore.RPC.PririLorProperty;

namespace SetupWizard
{
	public sealed partial class AssetGridView : UserControl, IExportPage, IComponentConnector, IStyleConnector
	{
		public sealed partial class ColumnViewModel : INotifyPropertyChanged
		{
			public sealed partial class BoxFileViewModel : INotifyPropertyChanged
			{
				/// <summary>
				/// Sets the backing field without raising PropertyChanged, so bound views are not
				/// told about the change; use BoxFileName when the screen must refresh.
				/// </summary>
				public string _BoxFileName
				{
					get { return boxFileName; }
					set { boxFileName = value; }
				}

				public string BoxFileName
				{
					get { return _BoxFileName; }
					set
					{
						// String != compares text, not references, so assigning an equal string
						// built elsewhere raises no event.
						if (_BoxFileName != value)
						{
							_BoxFileName = value;
							RaisePropertyChanged(ResourceText.cxg(-417497617));
						}
					}
				}

				public string _Version
				{
					get { return version; }
					set { version = value; }
				}

				public string Version
				{
					get { return _Version; }
					set
					{
						if (_Version != value)
						{
							_Version = value;
							RaisePropertyChanged(ResourceText.cxg(-417497607));
						}
					}
				}

				public string _Path
				{
					get { return path; }
					set { path = value; }
				}

				public string Path
				{
					get { return _Path; }
					set
					{
						if (_Path != value)
						{
							_Path = value;
							RaisePropertyChanged(ResourceText.cxg(-417498284));
						}
					}
				}

				/// <summary>
				/// AssetType reads and writes its field through this getter/setter pair rather than
				/// through an underscore property; the guard-then-raise pattern is otherwise the
				/// same.
				/// </summary>
				private string GetAssetType()
				{
					return assetType;
				}

				private void SetAssetType(string value)
				{
					assetType = value;
				}

				public string AssetType
				{
					get { return GetAssetType(); }
					set
					{
						if (GetAssetType() != value)
						{
							SetAssetType(value);
							RaisePropertyChanged(ResourceText.cxg(-417497649));
						}
					}
				}

				private int? GetSelectedStatus()
				{
					return selectedStatus;
				}

				private void SetSelectedStatus(int? value)
				{
					selectedStatus = value;
				}

				public int? SelectedStatus
				{
					get { return GetSelectedStatus(); }
					set
					{
						// Nullable comparison: going from null to 3 raises, null to null does not,
						// and 3 to null raises.
						if (GetSelectedStatus() != value)
						{
							SetSelectedStatus(value);
							RaisePropertyChanged(ResourceText.cxg(-417497991));
						}
					}
				}

				/// <summary>
				/// Computed on each read from MasterId and has no setter, so nothing here raises a
				/// change for it when MasterId is set.
				/// </summary>
				public bool NewToBox
				{
					get { return !MasterId.HasValue; }
				}

				/// <summary>
				/// Reads and writes statusCodeRequired, the same field that File copies into
				/// StatusCodeRequired.
				/// </summary>
				public bool ShowStatusColumn
				{
					get { return statusCodeRequired; }
					set
					{
						if (statusCodeRequired != value)
						{
							statusCodeRequired = value;
							RaisePropertyChanged(ResourceText.cxg(-417497695));
						}
					}
				}

				public bool _IsReadOnly
				{
					get { return readOnly; }
					set { readOnly = value; }
				}

				public bool IsReadOnly
				{
					get { return _IsReadOnly; }
					set
					{
						if (_IsReadOnly != value)
						{
							_IsReadOnly = value;
							RaisePropertyChanged(ResourceText.cxg(-417497880));
						}
					}
				}

				/// <summary>
				/// Each read builds a separate PririLorFile from the current values, so edits made
				/// to the returned object do not flow back into this view model.
				/// </summary>
				public PririLorFile File
				{
					get
					{
						PririLorFile file = new PririLorFile
						{
							ExternalID = ExternalId,
							Name = FileName,
							MasterID = MasterId,
							AreaFileID = AreaFileId,
							FolderID = FolderId,
							ModelFile = ModelFile
						};
						// ToList takes a snapshot; items added to Properties afterwards are not in
						// this file. Properties must be non-null when File is read.
						file.Properties = Properties.Select(p => p.ToBoxProperty()).ToList();
						file.SelectedStatusID = SelectedStatus;
						file.StatusCodeRequired = statusCodeRequired;
						file.Path = Path;
						return file;
					}
				}

				public NotifyingCollection<PropertyItem> Properties
				{
					get { return propertyItems; }
					// Raises even when the same collection instance is assigned again, unlike the
					// guarded scalar setters.
					set
					{
						propertyItems = value;
						RaisePropertyChanged(ResourceText.cxg(-417497949));
					}
				}

				public NotifyingCollection<StatusOption> SelectableStatuses
				{
					get { return selectableStatusList; }
					set
					{
						selectableStatusList = value;
						RaisePropertyChanged(ResourceText.cxg(-417498044));
					}
				}
			}

			/// <summary>
			/// Has no change notification, so edits to PackageId or PackageName after binding are
			/// not shown by the view.
			/// </summary>
			public sealed class FilterItem
			{
				public int? PackageId;

				private string packageName;

				public string PackageName
				{
					get { return packageName; }
					set { packageName = value; }
				}
			}

			/// <summary>
			/// Key and Value setters raise nothing; only explicit RaisePropertyChanged calls notify
			/// listeners.
			/// </summary>
			public sealed class StatusOption : INotifyPropertyChanged
			{
				private int statusKey;

				private string statusValue;

				public event PropertyChangedEventHandler PropertyChanged;

				public void RaisePropertyChanged(string propertyName)
				{
					// Copying the handler to a local means an unsubscribe between the null check
					// and the call cannot leave a null delegate to invoke.
					PropertyChangedEventHandler propertyChanged = PropertyChanged;
					if (propertyChanged != null)
					{
						propertyChanged(this, new PropertyChangedEventArgs(propertyName));
					}
				}

				public int Key
				{
					get { return statusKey; }
					set { statusKey = value; }
				}

				public string Value
				{
					get { return statusValue; }
					set { statusValue = value; }
				}
			}

			public sealed partial class PropertyItem : INotifyPropertyChanged
			{
				/// <summary>
				/// Public field with no notification; replacing it does not update any binding.
				/// </summary>
				public PririLorProperty ItemProperty;

				private bool drawing;

				private string displayValue;

				private DateTime? date;

				private string boxDisplayValue;

				private DateTime? dateValue;

				private List<string> dropdownValues;

				private bool isDirty;

				public event PropertyChangedEventHandler PropertyChanged;

				public void RaisePropertyChanged(string propertyName)
				{
					PropertyChangedEventHandler propertyChanged = PropertyChanged;
					if (propertyChanged != null)
					{
						propertyChanged(this, new PropertyChangedEventArgs(propertyName));
					}
				}

				public bool _Drawing
				{
					get { return drawing; }
					set { drawing = value; }
				}

				public bool Drawing
				{
					get { return _Drawing; }
					set
					{
						if (_Drawing != value)
						{
							_Drawing = value;
							RaisePropertyChanged(ResourceText.cxg(-417497861));
						}
					}
				}

				public string _DisplayValue
				{
					get { return displayValue; }
					set { displayValue = value; }
				}

				public string DisplayValue
				{
					get { return _DisplayValue; }
					set
					{
						if (_DisplayValue != value)
						{
							_DisplayValue = value;
							RaisePropertyChanged(ResourceText.cxg(-417497934));
						}
					}
				}

				public DateTime? _Date
				{
					get { return date; }
					set { date = value; }
				}

				public DateTime? Date
				{
					get { return _Date; }
					set
					{
						// DateTime equality compares ticks only, so two dates with the same ticks
						// but a different DateTimeKind count as equal and raise no event.
						if (_Date != value)
						{
							_Date = value;
							RaisePropertyChanged(ResourceText.cxg(-417498065));
						}
					}
				}

				public string _BoxDisplayValue
				{
					get { return boxDisplayValue; }
					set { boxDisplayValue = value; }
				}

				public string BoxDisplayValue
				{
					get { return _BoxDisplayValue; }
					set
					{
						// BoxDisplayValue is stored and notified independently of DisplayValue;
						// setting one leaves the other unchanged.
						if (_BoxDisplayValue != value)
						{
							_BoxDisplayValue = value;
							RaisePropertyChanged(ResourceText.cxg(-417497633));
						}
					}
				}
			}
		}
	}
}
