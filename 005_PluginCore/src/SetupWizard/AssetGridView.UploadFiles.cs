using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PluginCore.RPC;

namespace SetupWizard
{
	public sealed partial class AssetGridView : UserControl, IExportPage
	{
		public sealed partial class ColumnViewModel : INotifyPropertyChanged
		{
			#region Methods

			/// <summary>
			/// Expects the UI thread's Dispatcher as sender, and the cast throws if it is anything
			/// else. The upload result replaces the grid's rows, folders, columns and packages, and
			/// Next is re-enabled only if every step inside the try succeeds.
			/// </summary>
			public void UploadFiles(object sender)
			{
				Dispatcher theDispatcher = (Dispatcher)sender; // Getting the UI threads dispatcher

				// Next stays disabled on every failure path, because the catch block returns
				// before it is set back to true.
				NextEnabled = false; // Disabling the next button during upload
				var vm = this;

				// Configuring the backend code
				vm.Settings = new ExportClient(Options.cadDocumentToUpload, Options.projectToken.ProjectID, Options.apiClient.GetSite().GetProgramId(), CADProgramEnum.Revit);

				// Invoke is synchronous, so ComboBoxItems is filled on the dispatcher thread
				// before the combo index is restored at the end of this method.
				theDispatcher.Invoke(new System.Windows.Forms.MethodInvoker(LoadComboBoxItems));

				#region Upload

				List<BoxFileViewModel> selectedObjects = new List<BoxFileViewModel>();
				List<KeyValueStringString> UploadProperties = new List<KeyValueStringString>();
				// Only area and non-area items whose mode is Create or Update are sent, with each
				// value resolved by PropertyFormatter from the configured source.
				foreach (ExportOptions.ExportItem property in Options.areaFileConfigured.Concat(Options.nonAreaFileConfigured))
				{
					if (property.mode != ExportOptions.ExportItem.ImportMappingMode.Create && property.mode != ExportOptions.ExportItem.ImportMappingMode.Update)
					{
						continue;
					}
					else
					{
						UploadProperties.Add(new KeyValueStringString { Key = property.mapping, Value = PropertyFormatter.GetPropertyValue(property.valueSource, property.parameter, Options.propertySource) });
					}
				}

				// Built outside the try, so two items with the same mapping key make ToDictionary
				// throw straight to the caller. Non-model rows below look up their title in this
				// dictionary by ExternalID.
				var KeyValuePairs = UploadProperties.ToDictionary(b => b.Key, b => b.Value);

				string ListItemTitle = System.IO.Path.GetFileName(FilterText).Replace(ResourceText.GetString(-417497541), string.Empty);
				// When a revision note is given, every match of the resource pattern is removed
				// and the trimmed note is appended after a separator. Otherwise a fixed suffix is
				// appended.
				if (!string.IsNullOrWhiteSpace(Options.revisionNote))
				{
					string pattern = ResourceText.GetString(-417497588);
					string note = Regex.Replace(Options.revisionNote, pattern, string.Empty).Trim();
					ListItemTitle = ListItemTitle + ResourceText.GetString(-417498318) + note;
				}
				else
				{
					ListItemTitle += ResourceText.GetString(-417497597);
				}

				bool nextEnabled = true;
				try
				{
					// A RevitFolder of 0 is passed as null rather than as folder 0.
					int? folderId = Options.RevitFolder != 0 ? new int?(Options.RevitFolder) : null;

					var data = Settings.Upload(UploadProperties, Options.Dividemodels, ListItemTitle, folderId, Options.createNewRevision);

					Folders = data.Folders;
					Columns = data.Columns;

					foreach (var entry in data.Files)
					{
						// Prefers the status whose value is "Coordinated" and falls back to the
						// first one. More than one match makes SingleOrDefault throw, which the
						// catch reports. An empty list leaves SelectedStatus null.
						var ID = entry.SelectableStatusKeyValues.SingleOrDefault(kb => kb.Value == "Coordinated");
						if (ID == null) ID = entry.SelectableStatusKeyValues.FirstOrDefault();
						var Statuses = new NotifyingCollection<StatusOption>(entry.SelectableStatusKeyValues.Select(a => new StatusOption { Key = a.Key, Value = a.Value }).ToList());
						// Model files take the shared title and get a value list per property. For
						// example, PropertyValues {"B","A","B"} becomes A, B after ordering and
						// Distinct. Other files take their title from the mapping dictionary.
						if (entry.ModelFile == true)
						{
							selectedObjects.Add(new BoxFileViewModel
							{
								Title = ListItemTitle,
								FileName = entry.Name,
								BoxFileName = entry.ExistingBoxName,
								ExternalId = entry.ExternalID,
								Path = entry.Path,
								Version = entry.Version,
								FolderId = entry.FolderID,
								MasterId = entry.MasterID,
								AreaFileId = entry.AreaFileID,
								ModelFile = entry.ModelFile,
								Properties = new NotifyingCollection<PropertyItem>(entry.Properties.Select(prop => new PropertyItem
								{
									_Name = prop.Name,
									_Value = prop.Value,
									mValueOptions = prop.PropertyValues.OrderBy(i => i).Distinct().ToList()
								}).ToList()),
								AssetType = entry.AssetTypeName,
								statusCodeRequired = entry.StatusCodeRequired,
								SelectableStatuses = Statuses,
								SelectedStatus = ID?.Key,
							});
						}
						else
							selectedObjects.Add(new BoxFileViewModel
							{
								Title = KeyValuePairs[entry.ExternalID],
								FileName = entry.Name,
								BoxFileName = entry.ExistingBoxName,
								ExternalId = entry.ExternalID,
								Path = entry.Path,
								Version = entry.Version,
								FolderId = entry.FolderID,
								MasterId = entry.MasterID,
								AreaFileId = entry.AreaFileID,
								ModelFile = entry.ModelFile,
								Properties = new NotifyingCollection<PropertyItem>(entry.Properties.Select(prop => new PropertyItem { _Name = prop.Name, _Value = prop.Value }).ToList()),
								AssetType = entry.AssetTypeName,
								statusCodeRequired = entry.StatusCodeRequired,
								SelectableStatuses = Statuses,
								SelectedStatus = ID?.Key,
							});
					}
					// The old selection is cleared first, because the package list is replaced. A
					// null PackageUploadItems leaves SelectablePackages null.
					this.SelectedPackage = null;

					this.SelectablePackages = data.PackageUploadItems?.Select(a => RPCmappers.MapToSelectablePackage(a)).ToList();
					this.PackagesRequired = data.PackageRequired;
					this.LogMessage = null;
					this.ShowUploadLogTextBox = Options.projectToken.ShowUploadLogTextBox;
					this.ShowPackages = Options.projectToken.ShowPackages;
					// An empty Files collection makes First throw here, and the catch shows that
					// exception's message.
					this.Properties = data.Files.First().Properties;
					this.IsBusy = data.Files.Any(x => x.ShowProperties);
					this.HasChanges = data.ShowStatusColumn;
				}
				catch (Exception exception)
				{
					// Service errors show the server's message, unavailability shows a fixed
					// resource text, and anything else shows the raw exception message.
					if (exception is ExportClient.ServiceException) { MessageBox.Show(exception.Message); }
					else if (exception is ExportClient.UnavailableException) { MessageBox.Show(ResourceText.GetString(-417497583)); }
					else { MessageBox.Show(exception.Message); }
					nextEnabled = false;
					NextEnabled = nextEnabled;
					return;
				}

				#endregion

				// Raised with null event args only after a successful upload.
				selectionChanged?.Invoke(this, null);

				// If the upload returned no files, List stays as the cleared old instance, or
				// stays null.
				List?.Clear();
				if (selectedObjects != null && selectedObjects.Any()) List = new ObservableList<BoxFileViewModel>(selectedObjects);

				NextEnabled = nextEnabled; // Upload is done, enabling the next button again

				theDispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() =>
				{
					// Setting -1 first makes the ComboBox register a change even when the restored
					// index equals the current one. If the previous value is no longer among the
					// items, the first entry is selected.
					if (ComboBoxItems.IndexOf(AssetGridView.SelectedValue) != -1)
					{
						AssetGridView.DefaultComboBox.SelectedIndex = -1;
						AssetGridView.DefaultComboBox.SelectedIndex = ComboBoxItems.IndexOf(AssetGridView.SelectedValue);
						return;
					}
					AssetGridView.DefaultComboBox.SelectedIndex = 0;
					return;
				}));
			}

			/// <summary>
			/// Gathers Project Information parameter names and the names returned for the visible
			/// views, removes duplicates and sorts them. The fixed entries are then placed ahead of
			/// the sorted names and stay in their own order.
			/// </summary>
			private void LoadComboBoxItems()
			{
				IEnumerable<Autodesk.Revit.DB.View> viewParams = RevitViewHelper.VisibleParameters(Options.GetDocument(), true, true);
				var parameters = new List<string>();
				Autodesk.Revit.DB.ParameterMapIterator ParameterMapIterator = Options.GetDocument().ProjectInformation.ParametersMap.ForwardIterator();
				while (ParameterMapIterator.MoveNext())
				{
					parameters.Add(ParameterMapIterator.Key);
				}

				parameters = parameters.Concat(RevitViewHelper.VisibleModelTextSchedules(viewParams, false, false, true)).Distinct().ToList();
				parameters.Sort();

				// ComboBoxItems gets six fixed entries before the names, while ComboBoxItems2
				// below reuses only the first two.
				var items = new List<string> { ResourceText.GetString(-417497173), ResourceText.GetString(-417497164), ResourceText.GetString(-417497210), ResourceText.GetString(-417497195), ResourceText.GetString(-417497110), ResourceText.GetString(-417497104) };
				items.AddRange(parameters);
				this.ComboBoxItems = items;

				this.ComboBoxItems2 = new List<string> { ResourceText.GetString(-417497173), ResourceText.GetString(-417497164) };
				this.ComboBoxItems2.AddRange(parameters);
			}

			#endregion

			public sealed partial class BoxFileViewModel : INotifyPropertyChanged
			{
				/// <summary>
				/// Backing delegate for the explicit PropertyChanged event accessors below.
				/// </summary>
				private PropertyChangedEventHandler propertyChanged;
				public string ExternalId;
				private string name;
				private string revitName;
				private string boxFileName;
				private string version;
				private string path;
				private string assetType;
				private int? selectedStatus;
				public int? FolderId;
				public int? MasterId;
				public int? AreaFileId;
				public bool ModelFile;
				public bool statusCodeRequired;
				private bool readOnly;
				private NotifyingCollection<PropertyItem> propertyItems;
				private NotifyingCollection<StatusOption> selectableStatusList;

				private void OnPropertyChanged(string propertyName)
				{
					propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
				}

				public event PropertyChangedEventHandler PropertyChanged
				{
					add { propertyChanged += value; }
					remove { propertyChanged -= value; }
				}

				/// <summary>
				/// Plain accessor with no notification, so bindings see a change only when it is
				/// set through FileName.
				/// </summary>
				public string _Name
				{
					get { return name; }
					set { name = value; }
				}

				public string FileName
				{
					get { return _Name; }
					set
					{
						// Raises PropertyChanged only when the value really changes, so assigning
						// the same name again stays silent.
						if (_Name != value)
						{
							_Name = value;
							OnPropertyChanged(ResourceText.GetString(-417497714));
						}
					}
				}

				public string _RevitName
				{
					get { return revitName; }
					set { revitName = value; }
				}

				/// <summary>
				/// Title is kept in the revitName field and raises a notification only when its
				/// value changes.
				/// </summary>
				public string Title
				{
					get { return _RevitName; }
					set
					{
						if (_RevitName != value)
						{
							_RevitName = value;
							OnPropertyChanged(ResourceText.GetString(-417497697));
						}
					}
				}
			}
		}
	}
}
