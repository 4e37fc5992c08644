/*
 * Lets the user pick a site, a building and a building model from web services inside Revit,
 * checks that choice against the open document, and writes it into the shared ExportOptions. The
 * nested view model holds the lists and current selections. Combo box handlers on the page clear
 * the dependent lists, then queue view model work on thread-pool threads. Control runs from
 * FetchSites to ApplySelectedSite, then FetchBuildingModels, then UpdateModelSelection. Changes to
 * NextEnabled are posted back to the creating context and surface as the page's DataChanged event.
 * OnEnter raises OnNext only after every check passes.
 */
using Autodesk.Revit.DB;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using UserControl = System.Windows.Controls.UserControl;

namespace App.Revit.Ui
{
	public sealed partial class ExportPage : UserControl, IWizardPage
	{
		/// <summary>
		/// Write-only pass-through to the view model. It must be set before LoadSites, because
		/// FetchSites reads Options.SiteRegistry and Options.mRevitDocument.
		/// </summary>
		public ExportOptions Options
		{
			set
			{
				GetViewModel().Options = value;
			}
		}

		/// <summary>
		/// Raised only at the end of OnEnter, after validation succeeds and the selection has been
		/// copied into the options.
		/// </summary>
		public event CompletionHandler OnNext;

		/// <summary>
		/// Forwarded from the view model's changed handler, which fires only when NextEnabled
		/// actually changes value.
		/// </summary>
		public event EventHandler DataChanged;

		/// <summary>
		/// True only while the selected model entry is a BuildingModelItem, as decided in
		/// UpdateModelSelection.
		/// </summary>
		public bool NextEnabled
		{
			get
			{
				return GetViewModel().NextEnabled;
			}
		}

		public string Title
		{
			get
			{
				return ResourceStrings.GetString(445984770);
			}
		}

		public bool SkipPage
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// In design mode no view model is created and DataContext is left unset. Outside it, the
		/// view model's changed handler is wired so that it re-raises DataChanged with the sender
		/// and arguments it receives.
		/// </summary>
		public ExportPage()
		{
			InitializeComponent();
			if (DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}
			ExportViewModel viewModel = new ExportViewModel();
			DataContext = viewModel;
			GetViewModel().AddChangedHandler(delegate(object a, EventArgs b)
			{
				if (DataChanged != null)
				{
					DataChanged(a, b);
				}
			});
		}

		/// <summary>
		/// Clears the list and disables the combo before the fetch starts. The Dispatcher is passed
		/// as state so that FetchSites can read project ids from the Revit document on the UI
		/// thread.
		/// </summary>
		public void LoadSites()
		{
			GetViewModel().Sites = new List<object>();
			GetViewModel().SitesEnabled = false;
			ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().FetchSites), base.Dispatcher);
		}

		public void OnEnter()
		{
			if (this.OnNext != null)
			{
				// These casts assume real items are selected, not the InfoItem or NoticeItem
				// placeholders. The model item must be a BuildingModelItem, which is the same
				// condition that enables Next.
				int id = ((ViewSite)GetViewModel().SelectedSite).ID;
				string proxyUrl = ((ViewSite)GetViewModel().SelectedSite).ProxyUrl;
				int adminSiteRightsID = ((ViewSite)GetViewModel().SelectedSite).AdminSiteRightsID;
				int buildingID = ((ViewBuilding)GetViewModel().SelectedBuilding).BuildingID;
				int baseID = ((ViewBuilding)GetViewModel().SelectedBuilding).BaseID;
				ExportViewModel.BuildingModelItem value = (ExportViewModel.BuildingModelItem)GetViewModel().SelectedModelItem;
				// The new-model entry has no BuildingModel, so num is 0. That 0 is sent to the
				// server as the model id rather than null.
				int num;
				if (value.BuildingModel != null)
				{
					num = value.BuildingModel.ID;
				}
				else
				{
					num = 0;
				}
				int? selectedModelID = num;
				string externalId = (value.BuildingModel != null && value.BuildingModel.MainUpload != null) ? value.BuildingModel.MainUpload.ExternalID : null;
				// A chosen model whose main upload carries an external id must belong to this
				// project, meaning the id equals the project's UniqueId. Models without an upload,
				// and the new-model entry, skip this test.
				if (externalId != null && externalId != GetViewModel().ProjectUniqueId)
				{
					MessageBox.Show("This BIM-build do not match the model");
					return;
				}
				ServiceClient options = GetOptions().GetWebserviceWrapper();
				BuildingModelSelection buildingModelSelection = options.GetBuildingModels(id, buildingID, selectedModelID, GetViewModel().ProjectUniqueId, GetViewModel().ProjectKey);
				if (buildingModelSelection == null)
				{
					MessageBox.Show("The server could not return a model name for this building.");
					return;
				}
				string modelExternalId = buildingModelSelection.BuildingModelExternalId;
				// A blank or whitespace-only id from the server counts as absent.
				if (modelExternalId != null && modelExternalId.Trim() == string.Empty)
				{
					modelExternalId = null;
				}
				// The id comes from the server or is a fresh GUID. For example, a server value of
				// " " becomes null here and a new GUID string is used. The same text is the key
				// for EncodeId below and is later stored in mNwFilePath.
				string text = modelExternalId ?? Guid.NewGuid().ToString();
				byte[] idKey = Encoding.UTF8.GetBytes(text);
				DrawingExportSettings drawingExportSettings = options.GetDrawingExportSettings(buildingID, selectedModelID);
				string text2 = null;
				// The geometry view id is read and the selection is applied to the options before
				// the overlap checks. This happens even if OnEnter later aborts.
				if (drawingExportSettings.BuildingModel?.MainUpload?.GeometrySelection != null)
				{
					text2 = GeometryHelper.GetViewUniqueId(drawingExportSettings.BuildingModel.MainUpload.GeometrySelection);
					GetOptions().ApplyGeometrySelection(drawingExportSettings.BuildingModel.MainUpload.GeometrySelection);
				}
				// condition ends true when the model is acceptable. If the server lists no sheets,
				// views or rooms, it is accepted outright. Otherwise something in this document
				// must match a server id.
				bool condition = false;
				if (drawingExportSettings.Sheets.Any() || drawingExportSettings.Views.Any() || (drawingExportSettings.Rooms != null && drawingExportSettings.Rooms.Any()))
				{
					if (!string.IsNullOrWhiteSpace(text2))
					{
						foreach (View item in RevitElementHelper.GetGeometryViews(GetOptions().GetDocument()))
						{
							// Ids are compared both encoded with idKey and raw, so either form
							// stored on the server is accepted.
							if (RevitElementHelper.EncodeId(((Element)item).UniqueId, idKey) == text2 || ((Element)item).UniqueId == text2)
							{
								condition = true;
								break;
							}
						}
					}
					if (!condition)
					{
						// Sheets and views take precedence. Rooms are checked only when the server
						// returned no sheets or views.
						if (drawingExportSettings.Sheets.Any() || drawingExportSettings.Views.Any())
						{
							// Materialised once with ToArray, so the per-view Contains calls do
							// not re-run the query.
							IEnumerable<string> enumerable = (from uniqueID in ((IEnumerable<ViewFragment>)drawingExportSettings.Sheets).Concat<ViewFragment>((IEnumerable<ViewFragment>)drawingExportSettings.Views)
								select uniqueID.ExternalID).ToArray();
							foreach (View item2 in RevitElementHelper.GetViews(GetOptions().GetDocument(), true, true))
							{
								string item = RevitElementHelper.EncodeId(((Element)item2).UniqueId, idKey);
								if (enumerable.Contains(item) || enumerable.Contains(((Element)item2).UniqueId))
								{
									condition = true;
									break;
								}
							}
						}
						else
						{
							IEnumerable<string> mExcludedRoomUids = from uniqueId in (IEnumerable<ViewRoom>)drawingExportSettings.Rooms
								select uniqueId.UniqueID;
							// Any SpatialElement whose UniqueId matches a server room id, raw or
							// encoded with idKey, accepts the model.
							condition = new FilteredElementCollector(GetOptions().GetDocument()).OfClass(typeof(SpatialElement)).Any((Element a) => mExcludedRoomUids.Contains(RevitElementHelper.EncodeId(a.UniqueId, idKey)) || mExcludedRoomUids.Contains(a.UniqueId));
						}
					}
				}
				else
				{
					condition = true;
				}
				if (!condition)
				{
					MessageBox.Show("The chosen BIM build overlaps with differently drawn or controlled items from another discipline in this Revit model.");
					return;
				}
				// The server may ask for confirmation. Answering No aborts before any option below
				// is written.
				if (buildingModelSelection.ShowMsgBox && MessageBox.Show(buildingModelSelection.DisplayMessage, buildingModelSelection.Title, MessageBoxButton.YesNo) == MessageBoxResult.No)
				{
					return;
				}
				// The selection is copied into the options only after all checks have passed.
				GetOptions().mSiteId = id;
				GetOptions().serverIP = proxyUrl;
				GetOptions().mSiteAdminRights = adminSiteRightsID;
				GetOptions().mBuildingId = buildingID;
				GetOptions().baseId = baseID;
				GetOptions().mReuseModelId = num;
				GetOptions().mModelExternalId = modelExternalId;
				GetOptions().mUploadExternalId = externalId;
				GetOptions().mModelName = value.ModelName;
				GetOptions().mModelNameEditable = value.Surroundings;
				// An editable model name turns off file override reuse, append mode and the sync
				// date, and starts both file lists empty.
				if (GetOptions().mModelNameEditable)
				{
					GetOptions().mAlwaysUseFileOverride = true;
					GetOptions().mInAppendMode = false;
					GetOptions().mUseBOSSyncDate = false;
					GetOptions().MFilePath = new List<ExportOptions.FileEntry>();
					GetOptions().moFilePath = new List<ExportOptions.FileEntry>();
				}
				if (GetOptions().mIsRevitFM)
				{
					// These two admin site rights ids get a server address from resources instead of
					// the site's ProxyUrl. ApplySelectedSite makes the same substitution and must
					// stay in step with this.
					if (adminSiteRightsID == 1344 || adminSiteRightsID == 1345)
					{
						GetOptions().serverIP = ResourceStrings.GetString(445985205);
					}
					// Exceptions from this call are not caught here, unlike the matching call in
					// ApplySelectedSite.
					GetOptions().markCurrentRevitBuildingModelId = GetOptions().GetFmService().getBuildingModelId(GetOptions().mSiteAdminRights);
				}
				else if (!string.IsNullOrWhiteSpace(GetOptions().SiteRegistry.GetActiveProfile().GetWorkingFolder()))
				{
					// On the non-FM path with a working folder, a validation record is built from
					// the Revit document. Any exception shows a message chosen by its type and
					// stops before OnNext is raised.
					try
					{
						CadExporter fMFileListValidator = new CadExporter(GetOptions().mRevitDocument, 0, GetOptions().SiteRegistry.GetActiveProfile().GetWorkingFolder(), CADProgramEnum.Revit);
						GetOptions().sRecord = fMFileListValidator.GetValidationInformation(adminSiteRightsID, selectedModelID);
					}
					catch (Exception ex)
					{
						if (ex is CadExporter.ExportFailedException)
						{
							MessageBox.Show(ex.Message);
						}
						else if (ex is CadExporter.AccessDeniedException)
						{
							MessageBox.Show("We need to remove some files to be able to check the model and to upload the right files.");
						}
						else
						{
							MessageBox.Show("The server could not return a model name for this building.");
						}
						return;
					}
				}
				// Holds the server's model external id, or the generated GUID when the server gave
				// none.
				GetOptions().mNwFilePath = text;
				OnNext();
			}
		}

		private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			System.Windows.Visibility visibility = base.Visibility;
		}

		public ExportOptions GetOptions()
		{
			return GetViewModel().Options;
		}

		/// <summary>
		/// Casts DataContext. If DataContext holds some other type, this throws
		/// InvalidCastException.
		/// </summary>
		public ExportViewModel GetViewModel()
		{
			return (ExportViewModel)DataContext;
		}

		/// <summary>
		/// Only the view model created in the constructor has the handler that forwards to
		/// DataChanged.
		/// </summary>
		public void SetViewModel(ExportViewModel View)
		{
			DataContext = View;
		}

		/// <summary>
		/// Clears every list below the site and disables Next, then reloads on a worker thread. The
		/// Dispatcher is passed so that version prompts can be shown through the UI thread.
		/// </summary>
		private void SitesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			GetViewModel().Buildings = new List<object>();
			GetViewModel().FmBuildingInfos = new List<FmBuildingInfo>();
			GetViewModel().BuildingsEnabled = false;
			GetViewModel().BuildingModels = new List<object>();
			GetViewModel().BuildingModelsEnabled = false;
			GetViewModel().NextEnabled = false;
			ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().ApplySelectedSite), base.Dispatcher);
		}

		private void BuildingsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			GetViewModel().BuildingModels = new List<object>();
			GetViewModel().BuildingModelsEnabled = false;
			GetViewModel().NextEnabled = false;
			// No state is passed, because FetchBuildingModels ignores it.
			ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().FetchBuildingModels));
		}

		private void FmBuildingComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (GetViewModel().SelectedFmBuilding == null)
			{
				return;
			}
			// An FM building with no BIM base id is first updated on the server. The site data is
			// then reloaded inline on this thread, and the FM building is selected again by
			// MasterId because FmBuildingInfos was replaced by the reload.
			if (!GetViewModel().SelectedFmBuilding.BimBuildingBaseId.HasValue)
			{
				int masterId = GetViewModel().SelectedFmBuilding.MasterId;
				GetOptions().GetFmService().UpdateMasterBrikComponentInformation(masterId);
				GetViewModel().ApplySelectedSite(base.Dispatcher);
				GetViewModel().SelectedFmBuilding = GetViewModel().FmBuildingInfos?.FirstOrDefault((FmBuildingInfo a) => a.MasterId == masterId);
			}
			// Selects the ViewBuilding whose BaseID matches the FM building, or null if none
			// matches. The models are then refreshed by calling the building handler directly.
			GetViewModel().SelectedBuilding = GetViewModel().Buildings.Where((object item) => item is ViewBuilding).FirstOrDefault((object item) => (item as ViewBuilding).BaseID == GetViewModel().SelectedFmBuilding?.BimBuildingBaseId);
			BuildingsComboBox_SelectionChanged(null, null);
		}

		private void ModelsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Replacing the model list also raises this event with no added items. Those events
			// are ignored.
			if (e.AddedItems.Count > 0)
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().UpdateModelSelection));
			}
		}

		private void interweb(object sender, RoutedEventArgs e)
		{
			Process.Start(ResourceStrings.GetString(445980841));
		}

		private void mBuildingEditButton_Click(object sender, RoutedEventArgs e)
		{
			DependencyObject parent;
			// Walks up the visual tree to the hosting Window so it can be used as the dialog
			// owner. parent is null if no Window is found.
			for (parent = this; parent != null && !(parent is Window); parent = VisualTreeHelper.GetParent(parent))
			{
			}
			int? num = ((ViewBuilding)GetViewModel().SelectedBuilding).BuildingID;
			ExportViewModel.BuildingModelItem options = GetViewModel().SelectedModelItem as ExportViewModel.BuildingModelItem;
			bool flag = false;
			// Checks whether the model has sheets on the server. Any exception, including one for
			// an item without a BuildingModel, leaves flag false.
			if (options != null && num.HasValue)
			{
				try
				{
					if (GetOptions().GetWebserviceWrapper().GetDrawingExportSettings(num.Value, options.BuildingModel.ID).Sheets.Count > 0)
					{
						flag = true;
					}
				}
				catch
				{
				}
			}
			FmBuildingDialog editBuilding = new FmBuildingDialog(parent as Window, (options == null) ? string.Empty : options.ModelName, (options == null) ? false : options.Surroundings, flag);
			DialogService.GetDialogService().ShowModalDialog(editBuilding, null, null);
			if (options != null)
			{
				// When the dialog is confirmed, the name and surroundings are written back and
				// FileName is rebuilt with the new name replacing any old suffix.
				if (editBuilding.DialogResult == true)
				{
					options.ModelName = editBuilding.ModelName;
					options.Surroundings = editBuilding.Surroundings;
					ExportViewModel.AppendModelName(options, true);
				}
			}
			else
			{
				// With no model item selected, the building handler is re-run to reload the model
				// list.
				BuildingsComboBox_SelectionChanged(this, null);
			}
		}

		private void mUploadFileButton_Click(object sender, RoutedEventArgs e)
		{
			BuildingPickerWindow picker = new BuildingPickerWindow(GetViewModel().FmBuildingInfos);
			DialogService.GetDialogService().ShowModalDialog(picker, null, null);
			if (picker.ChosenBuilding == null)
			{
				return;
			}
			// Works like the FM combo handler: an FM building without a BIM base id is updated on
			// the server and the site data is reloaded before the building is chosen by MasterId.
			if (!picker.ChosenBuilding.BimBuildingBaseId.HasValue)
			{
				GetOptions().GetFmService().UpdateMasterBrikComponentInformation(picker.ChosenBuilding.MasterId);
				GetViewModel().ApplySelectedSite(base.Dispatcher);
			}
			GetViewModel().SelectedFmBuilding = GetViewModel().FmBuildingInfos.FirstOrDefault((FmBuildingInfo a) => a.MasterId == picker.ChosenBuilding.MasterId);
			GetViewModel().SelectedBuilding = GetViewModel().Buildings.Where((object item) => item is ViewBuilding).FirstOrDefault((object item) => (item as ViewBuilding).BaseID == GetViewModel().SelectedFmBuilding.BimBuildingBaseId);
		}

		/// <summary>
		/// Bindable state for the page. Each setter raises PropertyChanged only when the stored
		/// value or reference changes. The internal fetch methods run on thread-pool threads and
		/// set these properties directly.
		/// </summary>
		public class ExportViewModel : INotifyPropertyChanged
		{
			/// <summary>
			/// Set by ReadProjectIds. ProjectKey is also compared with model file names to decide
			/// whether the new-model entry is offered.
			/// </summary>
			public string ProjectUniqueId;

			public string ProjectKey;

			/// <summary>
			/// One list of sites per registry profile, in profile order. Index i therefore maps to
			/// SelectProfile(i) in ApplySelectedSite.
			/// </summary>
			public List<List<ViewSite>> SiteGroups;

			private List<object> sites = new List<object>();

			private object selectedSite;

			private List<object> buildings = new List<object>();

			private object selectedBuilding;

			private List<FmBuildingInfo> fmBuildingInfos;

			private FmBuildingInfo selectedFmBuilding;

			private List<object> buildingModels = new List<object>();

			private object selectedModelItem;

			private bool sitesEnabled;

			private bool buildingsEnabled;

			private bool buildingModelsEnabled;

			private bool mNextEnabled;

			private string accountRestrictions;

			private string message;

			private EventHandler changedHandler;

			/// <summary>
			/// Makes sure the new-version prompt appears at most once for each view model.
			/// </summary>
			public bool NewVersionPrompted;

			private ExportSettings exportSettings;

			/// <summary>
			/// Captures the SynchronizationContext that is current when the view model is
			/// constructed. The page constructs it on the UI thread.
			/// </summary>
			private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

			public ExportOptions Options { get; set; }

			public void AddChangedHandler(EventHandler handler)
			{
				changedHandler = (EventHandler)Delegate.Combine(changedHandler, handler);
			}

			public void RemoveChangedHandler(EventHandler handler)
			{
				changedHandler = (EventHandler)Delegate.Remove(changedHandler, handler);
			}

			public List<object> Sites
			{
				get
				{
					return sites;
				}
				set
				{
					// The comparison is by reference. Handlers assign a new list so that the
					// change is always raised, even when the contents are the same.
					if (sites == value)
					{
						return;
					}
					sites = value;
					RaisePropertyChanged("Sites");
				}
			}

			public string AccountRestrictions
			{
				get
				{
					return accountRestrictions;
				}
				set
				{
					if (accountRestrictions != value)
					{
						accountRestrictions = value;
						RaisePropertyChanged("AccountRestrictions");
					}
				}
			}

			public List<object> Buildings
			{
				get
				{
					return buildings;
				}
				set
				{
					if (buildings == value)
					{
						return;
					}
					buildings = value;
					RaisePropertyChanged("Buildings");
				}
			}

			public List<FmBuildingInfo> FmBuildingInfos
			{
				get
				{
					return fmBuildingInfos;
				}
				set
				{
					if (fmBuildingInfos != value)
					{
						fmBuildingInfos = value;
						RaisePropertyChanged("FmBuildingInfos");
					}
				}
			}

			public List<object> BuildingModels
			{
				get
				{
					return buildingModels;
				}
				set
				{
					if (buildingModels != value)
					{
						buildingModels = value;
						RaisePropertyChanged("BuildingModels");
					}
				}
			}

			public bool SitesEnabled
			{
				get
				{
					return sitesEnabled;
				}
				set
				{
					if (sitesEnabled != value)
					{
						sitesEnabled = value;
						RaisePropertyChanged("SitesEnabled");
					}
				}
			}

			public bool BuildingsEnabled
			{
				get
				{
					return buildingsEnabled;
				}
				set
				{
					if (buildingsEnabled != value)
					{
						buildingsEnabled = value;
						RaisePropertyChanged("BuildingsEnabled");
					}
				}
			}

			public bool BuildingModelsEnabled
			{
				get
				{
					return buildingModelsEnabled;
				}
				set
				{
					if (buildingModelsEnabled != value)
					{
						buildingModelsEnabled = value;
						RaisePropertyChanged("BuildingModelsEnabled");
						// SelectedBuilding is raised as well, so bindings that depend on both
						// values refresh together.
						RaisePropertyChanged("SelectedBuilding");
					}
				}
			}

			public bool IsRevitFM
			{
				get
				{
					// Stored on Options rather than in a field, so Options must be set before this
					// property is used.
					return Options.mIsRevitFM;
				}
				set
				{
					if (Options.mIsRevitFM == value)
					{
						return;
					}
					Options.mIsRevitFM = value;
					RaisePropertyChanged("IsRevitFM");
				}
			}

			public ExportSettings ExportSettings
			{
				get
				{
					return exportSettings;
				}
				set
				{
					if (exportSettings != value)
					{
						exportSettings = value;
						RaisePropertyChanged(ResourceStrings.GetString(445988558));
					}
				}
			}

			public bool NextEnabled
			{
				get
				{
					return mNextEnabled;
				}
				set
				{
					if (mNextEnabled != value)
					{
						mNextEnabled = value;
						RaisePropertyChanged("NextEnabled");
						RaisePropertyChanged(ResourceStrings.GetString(445981777));
						// The changed handler is posted to the captured context, so DataChanged
						// runs there even when NextEnabled is set from a worker thread.
						asyncOperation.Post(delegate(object state)
						{
							if (changedHandler != null)
							{
								changedHandler(null, null);
							}
						}, null);
					}
				}
			}

			public object SelectedSite
			{
				get
				{
					return selectedSite;
				}
				set
				{
					if (selectedSite == value)
					{
						return;
					}
					selectedSite = value;
					RaisePropertyChanged("SelectedSite");
				}
			}

			public object SelectedBuilding
			{
				get
				{
					return selectedBuilding;
				}
				set
				{
					if (selectedBuilding == value)
					{
						return;
					}
					selectedBuilding = value;
					RaisePropertyChanged("SelectedBuilding");
				}
			}

			public FmBuildingInfo SelectedFmBuilding
			{
				get
				{
					return selectedFmBuilding;
				}
				set
				{
					if (selectedFmBuilding != value)
					{
						selectedFmBuilding = value;
						RaisePropertyChanged("SelectedFmBuilding");
					}
				}
			}

			public object SelectedModelItem
			{
				get
				{
					return selectedModelItem;
				}
				set
				{
					if (selectedModelItem == value)
					{
						return;
					}
					selectedModelItem = value;
					RaisePropertyChanged("SelectedModelItem");
					RaisePropertyChanged("SelectedRevitFile");
				}
			}

			public string Message
			{
				get
				{
					return message;
				}
				set
				{
					if (message != value)
					{
						message = value;
						RaisePropertyChanged("Message");
					}
				}
			}

			protected void RaisePropertyChanged(string propertyName)
			{
				// Copied to a local first, so a subscriber removed between the null check and the
				// call cannot cause a null invocation.
				PropertyChangedEventHandler handler = PropertyChanged;
				if (handler != null)
				{
					handler(this, new PropertyChangedEventArgs(propertyName));
				}
			}

			public event PropertyChangedEventHandler PropertyChanged;

			/// <summary>
			/// Runs on a worker thread. It reads project ids through the Dispatcher, fetches sites
			/// from every profile, picks a default selection, prefixes site names with their
			/// application types and enables the combo.
			/// </summary>
			internal void FetchSites(object state)
			{
				((Dispatcher)state).Invoke(new Action(ReadProjectIds));
				List<ServiceClient> clients = new List<ServiceClient>();
				foreach (ProfileInfo profile in Options.SiteRegistry.GetProfiles())
				{
					clients.Add(new ServiceClient(Options.mRevitDocument, profile.GetServiceUrl()));
				}
				SiteGroups = new List<List<ViewSite>>();
				List<object> items = new List<object>();
				// An exception from any profile replaces the site list with a single error item.
				// SiteGroups may be left partly filled.
				try
				{
					foreach (ServiceClient client in clients)
					{
						SiteGroups.Add(client.GetSites());
					}
					List<ViewSite> allSites = SiteGroups.SelectMany((List<ViewSite> group) => group).ToList();
					// With several sites a header item comes first. With none, a placeholder is
					// shown. With exactly one site there is no header, so that site is items[0]
					// and is selected by default.
					if (allSites.Count > 1)
					{
						items.Add(new InfoItem<string>(ResourceStrings.GetString(445988450)));
					}
					else if (allSites.Count == 0)
					{
						items.Add(new InfoItem<string>(ResourceStrings.GetString(445988478)));
					}
					items.AddRange(allSites);
				}
				catch (Exception)
				{
					items.Add(new InfoItem<string>(ResourceStrings.GetString(445988376)));
				}
				// items always has at least one entry, because every branch above adds one.
				object selected = items[0];
				int index = 0;
				bool found = false;
				// Saved export settings are queried profile by profile. The first profile whose
				// settings name a site that is in that profile's own group decides the selection.
				// ExportSettings is left holding the settings from the last profile queried.
				foreach (ServiceClient client in clients)
				{
					// The index bound covers a fetch that failed partway, when fewer groups exist
					// than clients.
					if (index < SiteGroups.Count && !found)
					{
						ExportSettings settings = null;
						try
						{
							settings = client.GetExportSettings(0, ProjectUniqueId, ProjectKey, 0);
						}
						catch
						{
						}
						ExportSettings = settings;
						if (settings != null && settings.SelectedSiteID != 0)
						{
							foreach (object item in items)
							{
								ViewSite site = item as ViewSite;
								if (site != null && site.ID == settings.SelectedSiteID && SiteGroups[index].Contains(site))
								{
									selected = site;
									found = true;
									break;
								}
							}
						}
					}
					index++;
				}
				foreach (object item in items)
				{
					ViewSite site = item as ViewSite;
					if (site == null)
					{
						continue;
					}
					StringBuilder prefix = new StringBuilder();
					// Builds the prefix from the distinct application types, renamed through the
					// resource replacements and joined with a separator. Sites without
					// applications keep their original names.
					foreach (ViewSiteApplicationTypeEnum application in site.Applications.Distinct())
					{
						if (prefix.Length > 0)
						{
							prefix.Append(ResourceStrings.GetString(445987137));
						}
						string applicationName = application.ToString().Replace(ResourceStrings.GetString(445988410), ResourceStrings.GetString(445985228)).Replace(ResourceStrings.GetString(445985242), ResourceStrings.GetString(445985260)).Replace(ResourceStrings.GetString(445985272), ResourceStrings.GetString(445985173));
						prefix.Append(applicationName);
					}
					if (prefix.Length > 0)
					{
						site.Name = prefix.ToString() + ResourceStrings.GetString(445985198) + site.Name;
					}
				}
				SelectedSite = selected;
				Sites = items;
				if (ExportSettings != null && SelectedSite is ViewSite)
				{
					AccountRestrictions = ExportSettings.ModelConflictMessage;
				}
				SitesEnabled = true;
			}

			/// <summary>
			/// Runs on a worker thread after a site change, or inline from the FM handlers. It
			/// selects the site's profile, sets the FM mode, runs the version check, loads the
			/// saved settings and buildings, and finally enables the buildings combo.
			/// </summary>
			internal void ApplySelectedSite(object state)
			{
				// A placeholder item clears the restrictions text and loads nothing more.
				if (!(SelectedSite is ViewSite))
				{
					AccountRestrictions = string.Empty;
					return;
				}
				ViewSite site = (ViewSite)SelectedSite;
				for (int i = 0; i < SiteGroups.Count; i++)
				{
					if (SiteGroups[i].Contains(site))
					{
						// The profile is switched in both registries so that they stay on the same
						// index.
						Options.SiteRegistry.SelectProfile(i);
						ProjectHelper.SiteRegistry.SelectProfile(i);
						break;
					}
				}
				if (site.Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM))
				{
					IsRevitFM = true;
					Options.serverIP = site.ProxyUrl;
					if (site.AdminSiteRightsID == 1344 || site.AdminSiteRightsID == 1345)
					{
						Options.serverIP = ResourceStrings.GetString(445985205);
					}
					Options.mSiteAdminRights = site.AdminSiteRightsID;
					// Failures fetching the FM building model id are ignored, so site loading
					// continues.
					try
					{
						Options.markCurrentRevitBuildingModelId = Options.GetFmService().getBuildingModelId(Options.mSiteAdminRights);
					}
					catch
					{
					}
				}
				else
				{
					IsRevitFM = false;
				}
				ServiceClient client = Options.GetWebserviceWrapper();
				// The version prompts run on the UI thread through the Dispatcher. A required
				// update, or any failure here, returns before buildings are loaded, which leaves
				// the combo disabled.
				if (!Options.mSkipVersionCheck)
				{
					try
					{
						ResponseVersionInfo versionInfo = client.GetVersionInfo(ResourceStrings.GetString(445984133));
						bool updateRequired = false;
						((Dispatcher)state).Invoke(new Action(delegate
						{
							updateRequired = ShowVersionPrompts(versionInfo);
						}));
						if (updateRequired)
						{
							return;
						}
					}
					catch
					{
						MessageBox.Show(ResourceStrings.GetString(445985135));
						return;
					}
				}
				ExportSettings settings = null;
				// If the settings cannot be loaded, ExportSettings becomes null and the
				// restrictions text stays as it was.
				try
				{
					settings = client.GetExportSettings(site.ID, ProjectUniqueId, ProjectKey, 0);
				}
				catch
				{
				}
				ExportSettings = settings;
				if (ExportSettings != null)
				{
					AccountRestrictions = ExportSettings.ModelConflictMessage;
				}
				ViewBuilding[] siteBuildings;
				try
				{
					// A failure loading buildings is shown as a single error item instead of a
					// list.
					siteBuildings = client.GetBuildings(site.ID).ToArray();
				}
				catch
				{
					siteBuildings = null;
				}
				List<object> items = new List<object>();
				if (siteBuildings == null)
				{
					items.Add(new InfoItem<string>(ResourceStrings.GetString(445988376)));
				}
				else
				{
					if (siteBuildings.Length > 1)
					{
						items.Add(new InfoItem<string>(ResourceStrings.GetString(445985045)));
					}
					else if (siteBuildings.Length == 0)
					{
						items.Add(new InfoItem<string>(ResourceStrings.GetString(445985069)));
					}
					items.AddRange(siteBuildings);
				}
				// Defaults to the first item. A building id remembered in the saved settings
				// overrides that default when it is present in the list.
				object selected = items[0];
				if (settings != null && settings.SelectedBuildingID != 0)
				{
					foreach (object item in items)
					{
						ViewBuilding building = item as ViewBuilding;
						if (building != null && building.BuildingID == settings.SelectedBuildingID)
						{
							selected = building;
							break;
						}
					}
				}
				SelectedBuilding = selected;
				Buildings = items;
				if (Options.mIsRevitFM)
				{
					// A failure here is logged, and FmBuildingInfos keeps its previous value.
					try
					{
						FmBuildingInfos = Options.GetFmService().GetFmBuildingInfos();
						SelectedFmBuilding = FmBuildingInfos?.FirstOrDefault(MatchesSelectedBuilding);
					}
					catch (Exception ex)
					{
						Logger.LogService().Log(ResourceStrings.GetString(445984979) + ex.Message + ResourceStrings.GetString(445982938), ex, true, false);
					}
				}
				BuildingsEnabled = true;
			}

			/// <summary>
			/// Next is enabled for any BuildingModelItem, including the new-model entry. That entry
			/// has no BuildingModel, so model id 0 is sent when the settings are requested.
			/// </summary>
			internal void UpdateModelSelection(object state)
			{
				ServiceClient client = Options.GetWebserviceWrapper();
				NextEnabled = SelectedModelItem is BuildingModelItem;
				ViewBuildingModel model = NextEnabled ? ((BuildingModelItem)SelectedModelItem).BuildingModel : null;
				ViewSite site = SelectedSite as ViewSite;
				ExportSettings settings = null;
				try
				{
					settings = client.GetExportSettings((site != null) ? site.ID : 0, ProjectUniqueId, ProjectKey, (model != null) ? model.ID : 0);
				}
				catch
				{
					// A failure replaces the restrictions text with a resource message and leaves
					// ExportSettings null.
					AccountRestrictions = ResourceStrings.GetString(445984933);
				}
				ExportSettings = settings;
				if (settings != null)
				{
					AccountRestrictions = settings.ModelConflictMessage;
				}
			}

			/// <summary>
			/// With replace set, FileName is first cut at the first separator. The model name is
			/// then appended unless it is empty or equals the resource default. For example, "A" +
			/// sep + "old" with ModelName "new" becomes "A" + sep + "new".
			/// </summary>
			internal static void AppendModelName(BuildingModelItem item, bool replace)
			{
				string separator = ResourceStrings.GetString(445988216);
				if (item.FileName.Contains(separator) & replace)
				{
					item.FileName = item.FileName.Substring(0, item.FileName.IndexOf(separator));
				}
				if (item.ModelName != ResourceStrings.GetString(445984838) && item.ModelName != string.Empty)
				{
					item.FileName = item.FileName + separator + item.ModelName;
				}
			}

			/// <summary>
			/// Runs on a worker thread after a building change. It loads the models and the allowed
			/// levels, builds the model list, picks a selection and then refreshes the settings for
			/// that selection.
			/// </summary>
			internal void FetchBuildingModels(object state)
			{
				if (!(SelectedBuilding is ViewBuilding))
				{
					return;
				}
				ViewBuilding building = (ViewBuilding)SelectedBuilding;
				ServiceClient client = Options.GetWebserviceWrapper();
				List<ViewBuildingModel> models;
				try
				{
					models = client.GetModels(building.BuildingID);
				}
				catch
				{
					models = null;
				}
				try
				{
					// If this fails, mLevelsAllowed keeps its previous value.
					Options.mLevelsAllowed = client.GetBuildingSettings(building.BuildingID, null).LevelsAllowed;
				}
				catch
				{
				}
				List<object> items = new List<object>();
				object selected = null;
				if (models == null)
				{
					items.Add(new NoticeItem<string>(ResourceStrings.GetString(445988376)));
				}
				else
				{
					List<BuildingModelItem> modelItems = new List<BuildingModelItem>();
					foreach (ViewBuildingModel model in models)
					{
						BuildingModelItem item = new BuildingModelItem
						{
							BuildingModel = model,
							FileName = (model.MainUpload != null) ? model.MainUpload.FileName : null,
							ModelName = model.Name,
							Surroundings = model.Surroundings
						};
						// A model with no file name gets a placeholder name. The first such model
						// becomes the default selection.
						if (string.IsNullOrEmpty(item.FileName))
						{
							item.FileName = ResourceStrings.GetString(445984853);
							if (selected == null)
							{
								selected = item;
							}
						}
						AppendModelName(item, false);
						modelItems.Add(item);
					}
					if (modelItems.Count > 0)
					{
						items.Add(new NoticeItem<string>(ResourceStrings.GetString(445984866)));
					}
					// The new-model entry is offered unless some item's FileName equals
					// ProjectKey. The comparison uses FileName after AppendModelName has run.
					if (!modelItems.Any(IsCurrentModel))
					{
						items.Add(new BuildingModelItem
						{
							FileName = ResourceStrings.GetString(445984883),
							ModelName = null,
							Surroundings = false,
							BuildingModel = null
						});
					}
					items.AddRange(modelItems);
				}
				// items is never empty here. It always contains the error notice, the header or
				// the new-model entry.
				if (selected == null)
				{
					selected = items[0];
				}
				// A model id remembered in the saved settings overrides the default selection.
				if (ExportSettings != null && ExportSettings.SelectedModelID != 0)
				{
					foreach (object item in items)
					{
						BuildingModelItem modelItem = item as BuildingModelItem;
						if (modelItem != null && modelItem.BuildingModel != null && modelItem.BuildingModel.ID == ExportSettings.SelectedModelID)
						{
							selected = item;
							break;
						}
					}
				}
				SelectedModelItem = selected;
				BuildingModels = items;
				BuildingModelsEnabled = true;
				// Called directly on this same worker thread, so Next and the restrictions reflect
				// the new selection.
				UpdateModelSelection(null);
			}

			/// <summary>
			/// Invoked through the Dispatcher by FetchSites, so the Revit document is read on the
			/// UI thread.
			/// </summary>
			private void ReadProjectIds()
			{
				ProjectUniqueId = ((Element)Options.GetDocument().ProjectInformation).UniqueId;
				ProjectKey = ProjectHelper.GetProjectKey(Options.GetDocument());
			}

			private bool MatchesSelectedBuilding(FmBuildingInfo info)
			{
				// Returns false when the info has no base id or when no ViewBuilding is selected.
				if (info.BimBuildingBaseId.HasValue)
				{
					return info.BimBuildingBaseId == (SelectedBuilding as ViewBuilding)?.BaseID;
				}
				return false;
			}

			private bool IsCurrentModel(BuildingModelItem item)
			{
				return item.FileName == ProjectKey;
			}

			/// <summary>
			/// The message text accumulates across prompts. An invalid version always requires an
			/// update, whatever the user answers. The new-version prompt appears once, includes any
			/// earlier text, and requires an update only if the user accepts the download.
			/// </summary>
			private bool ShowVersionPrompts(ResponseVersionInfo versionInfo)
			{
				bool updateRequired = false;
				string text = string.Empty;
				text += (!string.IsNullOrEmpty(versionInfo.ExtraInformation)) ? (versionInfo.ExtraInformation + Environment.NewLine) : string.Empty;
				if (!versionInfo.VersionValid)
				{
					text += ResourceStrings.GetString(445988060);
					if (MessageBox.Show(text, ResourceStrings.GetString(445987934), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
					{
						Process.Start(Options.SiteRegistry.GetDownloadUrl());
					}
					updateRequired = true;
				}
				if (versionInfo.NewVersionAvailable && !NewVersionPrompted)
				{
					text += ResourceStrings.GetString(445987965);
					MessageBoxResult result = MessageBox.Show(text, ResourceStrings.GetString(445988826), MessageBoxButton.YesNo);
					NewVersionPrompted = true;
					if (result == MessageBoxResult.Yes)
					{
						Process.Start(Options.SiteRegistry.GetDownloadUrl());
						updateRequired = true;
					}
				}
				return updateRequired;
			}

			/// <summary>
			/// An entry in the model list. A null BuildingModel marks the entry for creating a new
			/// model.
			/// </summary>
			public class BuildingModelItem
			{
				public bool Surroundings;

				public ViewBuildingModel BuildingModel;

				public string FileName { get; set; }

				public string ModelName { get; set; }
			}
		}
	}
}
