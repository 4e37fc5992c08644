/*
 * Lets the user pick a site, building and building model for an export, then checks that choice
 * against the open Revit document before raising ExportCompleted. The nested ExportViewModel loads
 * each list on thread-pool workers through a BuildRequest made from the shared ExportOptions, and
 * publishes the results through change-notified properties. Loading is chained by selection: a
 * site change queues the building load, a building change queues the model load, and the model
 * load ends by refreshing export settings. That refresh sets NextEnabled, and the page forwards
 * the resulting state change as SelectionRefreshed. ExportSelectedModel copies the final selection
 * into the options only after every check passes.
 */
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
using PluginCore.RPC;

namespace PririLor.Ui
{
	public sealed partial class ExportWindow : UserControl, IWizardPage
	{
		/// <summary>
		/// Backing delegate for ExportCompleted. ExportSelectedModel returns before any validation
		/// while it has no subscribers, and invokes it only as its last step.
		/// </summary>
		private CompletionHandler exportCompleted;
		/// <summary>
		/// Backing delegate for SelectionRefreshed, raised from the view model's state-changed
		/// callback.
		/// </summary>
		private EventHandler selectionRefreshed;

		public ExportWindow()
		{
			this.InitializeComponent();
			// In the designer no view model is created, so DataContext stays null. Outside it,
			// Options must still be assigned before any worker runs, because every worker reads
			// this.Options.
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				ExportViewModel viewModel = new ExportViewModel();
				base.DataContext = viewModel;
				// NextEnabled posts its state change through an AsyncOperation, and forwarding it
				// here lets the hosting wizard re-read NextEnabled.
				this.GetViewModel().AddStateChanged(delegate(object sender, EventArgs e)
				{
					if (this.selectionRefreshed != null)
					{
						this.selectionRefreshed(sender, e);
					}
				});
			}
		}

		public ExportOptions GetOptions()
		{
			return this.GetViewModel().Options;
		}

		/// <summary>
		/// Write-only. It stores the options on the view model, where GetOptions and every worker
		/// read them, so it must be set before BeginLoadSites.
		/// </summary>
		public ExportOptions Options
		{
			set
			{
				ExportViewModel viewModel = this.GetViewModel();
				ExportOptions options = value;
				viewModel.Options = options;
			}
		}

		public string Title
		{
			get
			{
				return ResourceDecoder.GetString(1125788434);
			}
		}

		/// <summary>
		/// Always false, so the wizard never skips this page.
		/// </summary>
		public bool SkipPage
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Lock-free subscription: each pass combines the handler with a snapshot of the field and
		/// publishes the result only if the field still holds that snapshot. If another thread
		/// changed it in between, CompareExchange returns the newer value and the loop retries with
		/// it.
		/// </summary>
		public event CompletionHandler ExportCompleted
		{
			add
			{
				CompletionHandler current = this.exportCompleted;
				for (;;)
				{
					CompletionHandler original = current;
					CompletionHandler combined = (CompletionHandler)Delegate.Combine(original, value);
					current = Interlocked.CompareExchange<CompletionHandler>(ref this.exportCompleted, combined, original);
					if (current == original)
					{
						break;
					}
				}
			}
			remove
			{
				CompletionHandler current = this.exportCompleted;
				for (;;)
				{
					CompletionHandler original = current;
					CompletionHandler removed = (CompletionHandler)Delegate.Remove(original, value);
					current = Interlocked.CompareExchange<CompletionHandler>(ref this.exportCompleted, removed, original);
					if (current == original)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Uses the same compare-exchange retry loop as ExportCompleted.
		/// </summary>
		public event EventHandler SelectionRefreshed
		{
			add
			{
				EventHandler eventHandler = this.selectionRefreshed;
				for (;;)
				{
					EventHandler eventHandler2 = eventHandler;
					EventHandler eventHandler3 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.selectionRefreshed, eventHandler3, eventHandler2);
					if (eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler eventHandler = this.selectionRefreshed;
				for (;;)
				{
					EventHandler eventHandler2 = eventHandler;
					EventHandler eventHandler3 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.selectionRefreshed, eventHandler3, eventHandler2);
					if (eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// True only after RefreshModelItem has found a ModelEntry selected.
		/// </summary>
		public bool NextEnabled
		{
			get
			{
				return this.GetViewModel().NextEnabled;
			}
		}

		/// <summary>
		/// Committing the page starts the site load.
		/// </summary>
		void IWizardPage.CommitPage()
		{
			this.BeginLoadSites();
		}

		/// <summary>
		/// Showing the page runs the selection checks and, on success, raises ExportCompleted.
		/// </summary>
		void IWizardPage.ShowPage()
		{
			this.ExportSelectedModel();
		}

		/// <summary>
		/// Clears the list and disables the site control before the worker starts. The Dispatcher
		/// goes in as worker state so that LoadSitesWorker can read the document on the UI thread.
		/// </summary>
		public void BeginLoadSites()
		{
			this.GetViewModel().Sites = new List<object>();
			this.GetViewModel().SitesEnabled = false;
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().LoadSitesWorker), base.Dispatcher);
		}

		public void ExportSelectedModel()
		{
			// With no subscriber there is no consumer for the result, so nothing is checked and no
			// dialog is shown.
			if (this.exportCompleted == null)
			{
				return;
			}
			// Precondition: the selected site, building and model item must be a ViewSite, a
			// ViewBuilding and a ModelEntry. A status item left selected fails these casts.
			int siteId = ((ViewSite)this.GetViewModel().SelectedSite).ID;
			string proxyUrl = ((ViewSite)this.GetViewModel().SelectedSite).ProxyUrl;
			int adminSiteRightsId = ((ViewSite)this.GetViewModel().SelectedSite).AdminSiteRightsID;
			int buildingId = ((ViewBuilding)this.GetViewModel().SelectedBuilding).BuildingID;
			int baseId = ((ViewBuilding)this.GetViewModel().SelectedBuilding).BaseID;
			ExportViewModel.ModelEntry modelEntry = (ExportViewModel.ModelEntry)this.GetViewModel().SelectedModelItem;
			// The extra entry that LoadBuildingsWorker adds has no BuildingModel, so it maps to
			// model id 0 with no main upload id.
			int modelId = (modelEntry.BuildingModel == null) ? 0 : modelEntry.BuildingModel.ID;
			string mainUploadExternalId = (modelEntry.BuildingModel == null || modelEntry.BuildingModel.MainUpload == null) ? null : modelEntry.BuildingModel.MainUpload.ExternalID;
			// A main upload already tied to a different project UniqueId than the open document
			// stops the export. A null id, meaning no upload yet, passes.
			if (mainUploadExternalId != null && mainUploadExternalId != this.GetViewModel().ProjectUid)
			{
				System.Windows.MessageBox.Show(ResourceDecoder.GetString(1125788425));
				return;
			}
			BuildRequest request = this.GetViewModel().Options.CreateRequest();
			// The server's answer for this site, building, model and project. Null means the
			// export cannot go on.
			BuildingModelSelection buildingModelSelection = request.GetBuildingModelSelection(siteId, buildingId, new int?(modelId), this.GetViewModel().ProjectUid, this.GetViewModel().ProjectNumber);
			if (buildingModelSelection == null)
			{
				System.Windows.MessageBox.Show(ResourceDecoder.GetString(1125787811));
				return;
			}
			string buildingModelExternalId = buildingModelSelection.BuildingModelExternalId;
			// A blank or whitespace-only id counts as absent. For example "  " becomes null, so a
			// fresh GUID string becomes the export key.
			if (buildingModelExternalId != null && buildingModelExternalId.Trim() == string.Empty)
			{
				buildingModelExternalId = null;
			}
			string exportKey = buildingModelExternalId ?? Guid.NewGuid().ToString();
			bool found = false;
			// The key's UTF-8 bytes feed HashUniqueId, so each stored id below is compared both as
			// a keyed hash of a document UniqueId and as the raw UniqueId.
			byte[] keyBytes = Encoding.UTF8.GetBytes(exportKey);
			DrawingExportSettings drawingExportSettings = request.GetDrawingExportSettings(buildingId, new int?(modelId));
			string geometrySelection = null;
			// The matching uses a copy cut at the delimiter, while the options receive the full
			// stored GeometrySelection. That options write happens even if a later check aborts.
			if (drawingExportSettings.BuildingModel != null && drawingExportSettings.BuildingModel.MainUpload != null && drawingExportSettings.BuildingModel.MainUpload.GeometrySelection != null)
			{
				geometrySelection = ExportSheetsControl.TrimAtDelimiter(drawingExportSettings.BuildingModel.MainUpload.GeometrySelection);
				this.GetOptions().SetGeometrySelection(drawingExportSettings.BuildingModel.MainUpload.GeometrySelection);
			}
			// With no sheets, views or rooms there is nothing to look for, so the document is
			// accepted as it is.
			bool hasContent = drawingExportSettings.Sheets.Any<ViewFragment>() || drawingExportSettings.Views.Any<ViewFragment>() || (drawingExportSettings.Rooms != null && drawingExportSettings.Rooms.Any<ViewRoom>());
			if (!hasContent)
			{
				found = true;
			}
			else
			{
				// First test: does any document view match the stored geometry selection, hashed
				// or raw.
				if (!string.IsNullOrWhiteSpace(geometrySelection))
				{
					foreach (Autodesk.Revit.DB.View view in DocumentHelpers.GetViews(this.GetOptions().GetDocument()))
					{
						if (DocumentHelpers.HashUniqueId(view.UniqueId, keyBytes) == geometrySelection || view.UniqueId == geometrySelection)
						{
							found = true;
							break;
						}
					}
				}
				if (!found)
				{
					// Second test: does any sheet or view fragment id occur among the document's
					// sheets and views, hashed or raw.
					if (drawingExportSettings.Sheets.Any<ViewFragment>() || drawingExportSettings.Views.Any<ViewFragment>())
					{
						string[] externalIds = (from fragment in drawingExportSettings.Sheets.Concat(drawingExportSettings.Views)
						select fragment.ExternalID).ToArray<string>();
						foreach (Autodesk.Revit.DB.View view in DocumentHelpers.GetSheetsAndViews(this.GetOptions().GetDocument(), true, true))
						{
							string hashedId = DocumentHelpers.HashUniqueId(view.UniqueId, keyBytes);
							if (externalIds.Contains(hashedId) || externalIds.Contains(view.UniqueId))
							{
								found = true;
								break;
							}
						}
					}
					else
					{
						// This branch is reached only when sheets and views are both empty.
						// hasContent was true, so Rooms is then non-null and non-empty.
						IEnumerable<string> roomIds = from room in drawingExportSettings.Rooms
						select room.UniqueID;
						// Scans the document's SpatialElements and stops at the first one whose
						// hashed or raw UniqueId is a stored room id. roomIds is a deferred query,
						// so it is enumerated again for each element.
						found = new Autodesk.Revit.DB.FilteredElementCollector(this.GetOptions().GetDocument()).OfClass(typeof(Autodesk.Revit.DB.SpatialElement)).Any((Autodesk.Revit.DB.Element element) => roomIds.Contains(DocumentHelpers.HashUniqueId(element.UniqueId, keyBytes)) || roomIds.Contains(element.UniqueId));
					}
				}
			}
			// None of the stored ids occurs in the open document.
			if (!found)
			{
				System.Windows.MessageBox.Show(ResourceDecoder.GetString(1125787725));
				return;
			}
			// The server can ask for confirmation. Only an explicit No aborts; without the box the
			// export continues.
			if (buildingModelSelection.ShowMsgBox && System.Windows.MessageBox.Show(buildingModelSelection.DisplayMessage, buildingModelSelection.Title, MessageBoxButton.YesNo) == MessageBoxResult.No)
			{
				return;
			}
			// The selection is copied into the options only past this point, so an aborted call
			// changes nothing else on them.
			this.GetOptions().SiteId = siteId;
			this.GetOptions().ProxyUrl = proxyUrl;
			this.GetOptions().AdminSiteRightsId = adminSiteRightsId;
			this.GetOptions().BuildingId = buildingId;
			this.GetOptions().BaseId = baseId;
			this.GetOptions().ModelId = modelId;
			this.GetOptions().BuildingModelExternalId = buildingModelExternalId;
			this.GetOptions().MainUploadExternalId = mainUploadExternalId;
			this.GetOptions().ModelName = modelEntry.ModelName;
			this.GetOptions().Surroundings = modelEntry.Surroundings;
			// A surroundings model exports geometry only and clears both upload lists.
			if (this.GetOptions().Surroundings)
			{
				this.GetOptions().ExportGeometry = true;
				this.GetOptions().ExportSheets = false;
				this.GetOptions().ExportViews = false;
				this.GetOptions().PrimaryUploads = new List<ExportOptions.UploadOperations>();
				this.GetOptions().SecondaryUploads = new List<ExportOptions.UploadOperations>();
			}
			if (this.GetOptions().IsRevitFm)
			{
				// For these two admin site rights ids the proxy URL is replaced by a fixed resource
				// value before the FM configuration is read.
				if (adminSiteRightsId == 1344 || adminSiteRightsId == 1345)
				{
					this.GetOptions().ProxyUrl = ResourceDecoder.GetString(1125788325);
				}
				// The FM configuration is read again for the admin rights id just stored in the
				// options.
				this.GetOptions().FmConfiguration = this.GetOptions().GetFmClient().GetConfiguration(this.GetOptions().AdminSiteRightsId);
			}
			else if (!string.IsNullOrWhiteSpace(this.GetOptions().Settings.GetCurrentAccount().GetToken()))
			{
				try
				{
					// Non-FM path, taken only when the current account has a token: it reads the
					// upload status for this admin site and model.
					FmSession session = new FmSession(this.GetOptions().Connection, 0, this.GetOptions().Settings.GetCurrentAccount().GetToken(), CADProgramEnum.Revit);
					this.GetOptions().UploadStatus = session.GetUploadStatus(adminSiteRightsId, new int?(modelId));
				}
				catch (Exception ex)
				{
					// Any failure aborts the export. A ServiceException first shows its own text.
					// The second test then shows the access-denied text or the generic text, so a
					// ServiceException also gets one of those unless it is an
					// AccessDeniedException.
					if (ex is FmSession.ServiceException)
					{
						System.Windows.MessageBox.Show(ex.Message);
					}
					if (ex is FmSession.AccessDeniedException)
					{
						System.Windows.MessageBox.Show(ResourceDecoder.GetString(1125792875));
					}
					else
					{
						System.Windows.MessageBox.Show(ResourceDecoder.GetString(1125787811));
					}
					return;
				}
			}
			// The export key is set last, just before the completion handlers run.
			this.GetOptions().ExportKey = exportKey;
			this.exportCompleted();
		}

		/// <summary>
		/// The view model is the DataContext, so replacing it through SetViewModel also rebinds the
		/// XAML.
		/// </summary>
		public ExportViewModel GetViewModel()
		{
			return (ExportViewModel)base.DataContext;
		}

		public void SetViewModel(ExportViewModel viewModel)
		{
			base.DataContext = viewModel;
		}

		/// <summary>
		/// Opens the help target read from the resource table through the shell.
		/// </summary>
		private void OnHelpLinkClick(object sender, System.Windows.RoutedEventArgs e)
		{
			Process.Start(ResourceDecoder.GetString(1125792697));
		}

		/// <summary>
		/// Clears every list below the site and disables those controls and Next before reloading
		/// buildings. The dispatcher is passed so the version-check prompts can run on the UI
		/// thread.
		/// </summary>
		private void OnSiteChanged(object sender, SelectionChangedEventArgs e)
		{
			this.GetViewModel().Buildings = new List<object>();
			this.GetViewModel().FmBuildingInfos = new List<FmBuildingInfo>();
			this.GetViewModel().BuildingsEnabled = false;
			this.GetViewModel().BuildingModels = new List<object>();
			this.GetViewModel().BuildingModelsEnabled = false;
			this.GetViewModel().NextEnabled = false;
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().LoadBuildingsWorker), base.Dispatcher);
		}

		private void OnBuildingChanged(object sender, SelectionChangedEventArgs e)
		{
			this.GetViewModel().BuildingModels = new List<object>();
			this.GetViewModel().BuildingModelsEnabled = false;
			this.GetViewModel().NextEnabled = false;
			// LoadBuildingModelsWorker never reads its state, so null is passed.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().LoadBuildingModelsWorker), null);
		}

		/// <summary>
		/// An FM building with no BIM base id is linked on the server first. Buildings are then
		/// reloaded on this thread, and the selection is moved to the matching entry by MasterId
		/// because the reload replaces FmBuildingInfos.
		/// </summary>
		private void OnFmBuildingChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.GetViewModel().SelectedFmBuilding != null)
			{
				int? bimBuildingBaseId = this.GetViewModel().SelectedFmBuilding.BimBuildingBaseId;
				if (bimBuildingBaseId == null)
				{
					int masterId = this.GetViewModel().SelectedFmBuilding.MasterId;
					this.GetOptions().GetFmClient().LinkBuilding(masterId);
					this.GetViewModel().LoadBuildingsWorker(base.Dispatcher);
					this.GetViewModel().SelectedFmBuilding = this.GetViewModel().FmBuildingInfos?.FirstOrDefault((FmBuildingInfo info) => info.MasterId == masterId);
				}
				ExportViewModel viewModel = this.GetViewModel();
				object selectedBuilding;
				// Picks the BIM building whose BaseID equals the FM building's base id, then
				// reloads models for it.
				selectedBuilding = (from building in this.GetViewModel().Buildings
				where building is ViewBuilding
				select building).FirstOrDefault(new Func<object, bool>(this.MatchesSelectedFmBuilding));
				viewModel.SelectedBuilding = selectedBuilding;
				this.OnBuildingChanged(null, null);
			}
		}

		/// <summary>
		/// Refreshes only when an item was added, not when the selection is only cleared.
		/// </summary>
		private void OnModelChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count > 0)
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().RefreshModelItem));
			}
		}

		private void OnEditModelClick(object sender, System.Windows.RoutedEventArgs e)
		{
			// Walks up the visual tree to the enclosing Window, which becomes the dialog's owner.
			// The walk gives null when there is none.
			DependencyObject parent = this;
			while (parent != null && !(parent is Window))
			{
				parent = VisualTreeHelper.GetParent(parent);
			}
			int? buildingId = new int?(((ViewBuilding)this.GetViewModel().SelectedBuilding).BuildingID);
			ExportViewModel.ModelEntry modelEntry = this.GetViewModel().SelectedModelItem as ExportViewModel.ModelEntry;
			bool hasSheets = false;
			ModelEditDialog dialog;
			if (modelEntry == null || buildingId == null)
			{
				dialog = new ModelEditDialog(parent as Window, string.Empty, false, hasSheets);
			}
			else
			{
				// For the extra entry, BuildingModel is null. The resulting exception, like any
				// request failure, is swallowed and hasSheets stays false.
				try
				{
					hasSheets = (this.GetOptions().CreateRequest().GetDrawingExportSettings(buildingId.Value, new int?(modelEntry.BuildingModel.ID)).Sheets.Count > 0);
				}
				catch
				{
				}
				dialog = new ModelEditDialog(parent as Window, modelEntry.ModelName, modelEntry.Surroundings, hasSheets);
			}
			WindowManager.GetInstance().ShowDialog(dialog, null, null);
			// With an entry and OK, the edited name and flag go back into the entry, and the file
			// name is rebuilt with replaceSuffix true so the old suffix is dropped. Without an
			// entry, the model list is reloaded.
			if (modelEntry != null)
			{
				if (dialog.DialogResult == true)
				{
					modelEntry.ModelName = dialog.ModelName;
					modelEntry.Surroundings = dialog.Surroundings;
					ExportViewModel.ApplyModelFileName(modelEntry, true);
					return;
				}
			}
			else
			{
				this.OnBuildingChanged(this, null);
			}
		}

		private void OnSelectFmBuildingClick(object sender, System.Windows.RoutedEventArgs e)
		{
			FmBuildingSelector selector = new FmBuildingSelector(this.GetViewModel().FmBuildingInfos);
			WindowManager.GetInstance().ShowDialog(selector, null, null);
			// A building with no BIM base id is linked and the buildings are reloaded before the
			// FM selection is looked up again by MasterId.
			if (selector.SelectedBuilding != null)
			{
				int? bimBuildingBaseId = selector.SelectedBuilding.BimBuildingBaseId;
				if (bimBuildingBaseId == null)
				{
					this.GetOptions().GetFmClient().LinkBuilding(selector.SelectedBuilding.MasterId);
					this.GetViewModel().LoadBuildingsWorker(base.Dispatcher);
				}
				this.GetViewModel().SelectedFmBuilding = this.GetViewModel().FmBuildingInfos.FirstOrDefault((FmBuildingInfo info) => info.MasterId == selector.SelectedBuilding.MasterId);
				// Compares int against int?, so a null BimBuildingBaseId matches no building and
				// the selection becomes null.
				this.GetViewModel().SelectedBuilding = (from building in this.GetViewModel().Buildings
				where building is ViewBuilding
				select building).FirstOrDefault((object building) => (building as ViewBuilding).BaseID == this.GetViewModel().SelectedFmBuilding.BimBuildingBaseId);
			}
		}

		private bool MatchesSelectedFmBuilding(object building)
		{
			int baseId = ((ViewBuilding)building).BaseID;
			int? bimBuildingBaseId = this.GetViewModel().SelectedFmBuilding?.BimBuildingBaseId;
			// For example, BaseID 7 and base id 7 gives true. A null base id gives false even for
			// BaseID 0, because GetValueOrDefault yields 0 but the null test fails.
			return baseId == bimBuildingBaseId.GetValueOrDefault() & bimBuildingBaseId != null;
		}

		/// <summary>
		/// Bound state for the page: lists, selections, enable flags and messages. The workers fill
		/// these from thread-pool threads through BuildRequest calls.
		/// </summary>
		public class ExportViewModel : INotifyPropertyChanged
		{
			private ExportOptions options;

			/// <summary>
			/// Filled on the UI thread by LoadSitesWorker and sent with every export-settings
			/// request.
			/// </summary>
			public string ProjectUid;

			public string ProjectNumber;

			/// <summary>
			/// One site list per account, in account order, so index i of this list is account i
			/// for SelectAccount in LoadBuildingsWorker.
			/// </summary>
			public List<List<ViewSite>> SiteGroups;

			private List<object> sites;

			private object selectedSite;

			private List<object> buildings;

			private object selectedBuilding;

			private List<FmBuildingInfo> fmBuildingInfos;

			private FmBuildingInfo selectedFmBuilding;

			private List<object> buildingModels;

			private object selectedModelItem;

			private bool sitesEnabled;

			private bool buildingsEnabled;

			private bool buildingModelsEnabled;

			private bool nextEnabled;

			private string accountRestrictions;

			private string message;

			/// <summary>
			/// Captures the synchronization context of the constructing thread, so that Post runs
			/// stateChanged there even when NextEnabled is set from a worker.
			/// </summary>
			private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

			private EventHandler stateChanged;

			/// <summary>
			/// Limits the new-version prompt to once per view model.
			/// </summary>
			public bool VersionPrompted = false;

			private ExportSettings exportSettings;

			private PropertyChangedEventHandler propertyChanged;

			/// <summary>
			/// The three lists start empty, while fmBuildingInfos stays null until an FM building
			/// load.
			/// </summary>
			public ExportViewModel()
			{
				this.sites = new List<object>();
				this.buildings = new List<object>();
				this.buildingModels = new List<object>();
			}

			public ExportOptions Options
			{
				get
				{
					return this.options;
				}
				set
				{
					this.options = value;
				}
			}

			public void AddStateChanged(EventHandler handler)
			{
				EventHandler eventHandler = this.stateChanged;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.stateChanged, value, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}

			public void RemoveStateChanged(EventHandler handler)
			{
				EventHandler eventHandler = this.stateChanged;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.stateChanged, value, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}

			public List<object> Sites
			{
				get
				{
					return this.sites;
				}
				set
				{
					// Setters of this kind compare by reference and notify only on a change. A
					// list must therefore be replaced, not changed in place, for the binding to
					// see new items.
					if (this.sites == value)
					{
						return;
					}
					this.sites = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125786863));
				}
			}

			public string AccountRestrictions
			{
				get
				{
					return this.accountRestrictions;
				}
				set
				{
					if (this.accountRestrictions == value)
					{
						return;
					}
					this.accountRestrictions = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125786771));
				}
			}

			public List<object> Buildings
			{
				get
				{
					return this.buildings;
				}
				set
				{
					if (this.buildings == value)
					{
						return;
					}
					this.buildings = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125786761));
				}
			}

			public List<FmBuildingInfo> FmBuildingInfos
			{
				get
				{
					return this.fmBuildingInfos;
				}
				set
				{
					if (this.fmBuildingInfos == value)
					{
						return;
					}
					this.fmBuildingInfos = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125786809));
				}
			}

			public List<object> BuildingModels
			{
				get
				{
					return this.buildingModels;
				}
				set
				{
					if (this.buildingModels == value)
					{
						return;
					}
					this.buildingModels = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125786707));
				}
			}

			public bool SitesEnabled
			{
				get
				{
					return this.sitesEnabled;
				}
				set
				{
					if (this.sitesEnabled == value)
					{
						return;
					}
					this.sitesEnabled = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125786702));
				}
			}

			public bool BuildingsEnabled
			{
				get
				{
					return this.buildingsEnabled;
				}
				set
				{
					if (this.buildingsEnabled == value)
					{
						return;
					}
					this.buildingsEnabled = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125786747));
				}
			}

			public bool BuildingModelsEnabled
			{
				get
				{
					return this.buildingModelsEnabled;
				}
				set
				{
					if (this.buildingModelsEnabled == value)
					{
						return;
					}
					this.buildingModelsEnabled = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125786644));
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125786632));
				}
			}

			/// <summary>
			/// Stored on Options rather than here, so Options must be set, and ExportSelectedModel
			/// reads the same flag.
			/// </summary>
			public bool IsRevitFM
			{
				get
				{
					return this.Options.IsRevitFm;
				}
				set
				{
					if (this.Options.IsRevitFm == value)
					{
						return;
					}
					this.Options.IsRevitFm = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125786670));
				}
			}

			public ExportSettings ExportSettings
			{
				get
				{
					return this.exportSettings;
				}
				set
				{
					if (this.exportSettings == value)
					{
						return;
					}
					this.exportSettings = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125787102));
				}
			}

			/// <summary>
			/// Set from RefreshModelItem on a pool thread, so the state change is posted through
			/// asyncOperation rather than raised inline.
			/// </summary>
			public bool NextEnabled
			{
				get
				{
					return this.nextEnabled;
				}
				set
				{
					if (this.nextEnabled == value)
					{
						return;
					}
					this.nextEnabled = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125787081));
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125793601));
					this.asyncOperation.Post(delegate(object state)
					{
						if (this.stateChanged != null)
						{
							this.stateChanged(null, null);
						}
					}, null);
				}
			}

			public object SelectedSite
			{
				get
				{
					return this.selectedSite;
				}
				set
				{
					if (this.selectedSite == value)
					{
						return;
					}
					this.selectedSite = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125787133));
				}
			}

			public object SelectedBuilding
			{
				get
				{
					return this.selectedBuilding;
				}
				set
				{
					if (this.selectedBuilding == value)
					{
						return;
					}
					this.selectedBuilding = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125787114));
				}
			}

			public FmBuildingInfo SelectedFmBuilding
			{
				get
				{
					return this.selectedFmBuilding;
				}
				set
				{
					if (this.selectedFmBuilding == value)
					{
						return;
					}
					this.selectedFmBuilding = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125787011));
				}
			}

			public object SelectedModelItem
			{
				get
				{
					return this.selectedModelItem;
				}
				set
				{
					if (this.selectedModelItem == value)
					{
						return;
					}
					this.selectedModelItem = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125787066));
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125786962));
				}
			}

			public string Message
			{
				get
				{
					return this.message;
				}
				set
				{
					if (this.message == value)
					{
						return;
					}
					this.message = value;
					this.RaisePropertyChanged(ResourceDecoder.GetString(1125786944));
				}
			}

			protected void RaisePropertyChanged(string propertyName)
			{
				if (this.propertyChanged != null)
				{
					this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}

			public event PropertyChangedEventHandler PropertyChanged
			{
				add
				{
					PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
					PropertyChangedEventHandler propertyChangedEventHandler2;
					do
					{
						propertyChangedEventHandler2 = propertyChangedEventHandler;
						PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
						propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, value2, propertyChangedEventHandler2);
					}
					while (propertyChangedEventHandler != propertyChangedEventHandler2);
				}
				remove
				{
					PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
					PropertyChangedEventHandler propertyChangedEventHandler2;
					do
					{
						propertyChangedEventHandler2 = propertyChangedEventHandler;
						PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
						propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, value2, propertyChangedEventHandler2);
					}
					while (propertyChangedEventHandler != propertyChangedEventHandler2);
				}
			}

			/// <summary>
			/// Runs on the thread pool with the UI Dispatcher as state. The blocking Invoke reads
			/// the project UniqueId and number on that thread before any request is made.
			/// </summary>
			internal void LoadSitesWorker(object state)
			{
				((Dispatcher)state).Invoke(new Action(delegate()
				{
					this.ProjectUid = this.Options.GetDocument().ProjectInformation.UniqueId.ToString();
					this.ProjectNumber = RevitFilters.GetProjectNumber(this.Options.GetDocument());
				}));
				// One request per account, in account order, which keeps SiteGroups aligned with
				// account indexes.
				List<BuildRequest> requests = new List<BuildRequest>();
				foreach (ProjectInfo account in this.Options.Settings.GetAccounts())
				{
					requests.Add(new BuildRequest(this.Options.Connection, account.GetEndpoint()));
				}
				// A failure part-way through leaves only the groups fetched so far, and the site
				// list then holds just the error item.
				this.SiteGroups = new List<List<ViewSite>>();
				List<object> siteItems = new List<object>();
				try
				{
					foreach (BuildRequest request in requests)
					{
						this.SiteGroups.Add(request.GetSites());
					}
					List<ViewSite> allSites = this.SiteGroups.SelectMany((List<ViewSite> group) => group).ToList<ViewSite>();
					// Several sites get a leading prompt item and zero sites get a notice item, so
					// siteItems is never empty and index 0 is the default selection.
					if (allSites.Count > 1)
					{
						siteItems.Add(new StatusItem<string>(ResourceDecoder.GetString(1125786994)));
					}
					else if (allSites.Count == 0)
					{
						siteItems.Add(new StatusItem<string>(ResourceDecoder.GetString(1125786990)));
					}
					siteItems.AddRange(allSites);
				}
				catch (Exception)
				{
					siteItems.Add(new StatusItem<string>(ResourceDecoder.GetString(1125786888)));
				}
				object selected = siteItems[0];
				int index = 0;
				bool matched = false;
				// Accounts are checked in order, skipping any whose sites were not fetched, until
				// one has saved settings naming a site from its own group. For example, if account
				// 0 saves site 0 and account 1 saves site 12 from its group, site 12 is chosen.
				// ExportSettings is left holding the last settings fetched.
				foreach (BuildRequest request in requests)
				{
					if (index < this.SiteGroups.Count<List<ViewSite>>() && !matched)
					{
						ExportSettings settings = null;
						try
						{
							settings = request.GetExportSettings(0, this.ProjectUid, this.ProjectNumber, 0);
						}
						catch
						{
						}
						this.ExportSettings = settings;
						if (settings != null && settings.SelectedSiteID != 0)
						{
							foreach (object item in siteItems)
							{
								ViewSite viewSite = item as ViewSite;
								if (viewSite != null && viewSite.ID == settings.SelectedSiteID && this.SiteGroups[index].Contains(viewSite))
								{
									selected = viewSite;
									matched = true;
									break;
								}
							}
						}
					}
					index++;
				}
				// Prefixes each site's name with its distinct application types, joined and
				// renamed using resource strings.
				foreach (object item in siteItems)
				{
					ViewSite site = item as ViewSite;
					if (site != null)
					{
						StringBuilder stringBuilder = new StringBuilder();
						foreach (ViewSiteApplicationTypeEnum application in site.Applications.Distinct<ViewSiteApplicationTypeEnum>())
						{
							if (stringBuilder.Length > 0)
							{
								stringBuilder.Append(ResourceDecoder.GetString(1125786193));
							}
							string value = application.ToString().Replace(ResourceDecoder.GetString(1125786922), ResourceDecoder.GetString(1125788380)).Replace(ResourceDecoder.GetString(1125788362), ResourceDecoder.GetString(1125788412)).Replace(ResourceDecoder.GetString(1125788392), ResourceDecoder.GetString(1125788293));
							stringBuilder.Append(value);
						}
						if (stringBuilder.Length > 0)
						{
							site.Name = stringBuilder.ToString() + ResourceDecoder.GetString(1125788350) + site.Name;
						}
					}
				}
				this.SelectedSite = selected;
				this.Sites = siteItems;
				if (this.ExportSettings != null && this.SelectedSite is ViewSite)
				{
					this.AccountRestrictions = this.ExportSettings.ModelConflictMessage;
				}
				// Enabled last, after the list and selection are in place.
				this.SitesEnabled = true;
			}

			internal void LoadBuildingsWorker(object state)
			{
				// A status item selected as site clears the restrictions text and loads nothing.
				if (!(this.SelectedSite is ViewSite))
				{
					this.AccountRestrictions = string.Empty;
					return;
				}
				ViewSite viewSite = (ViewSite)this.SelectedSite;
				// Switches both settings objects to the account whose site group holds the chosen
				// site, so the requests that follow use that account.
				for (int i = 0; i < this.SiteGroups.Count<List<ViewSite>>(); i++)
				{
					if (this.SiteGroups[i].Contains(viewSite))
					{
						this.Options.Settings.SelectAccount(i);
						RevitFilters.Settings.SelectAccount(i);
						break;
					}
				}
				// FM sites set the FM flag and proxy, then try to read the FM configuration. A
				// failure there is ignored.
				if (viewSite.Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM))
				{
					this.IsRevitFM = true;
					this.Options.ProxyUrl = viewSite.ProxyUrl;
					if (viewSite.AdminSiteRightsID == 1344 || viewSite.AdminSiteRightsID == 1345)
					{
						this.Options.ProxyUrl = ResourceDecoder.GetString(1125788325);
					}
					this.Options.AdminSiteRightsId = viewSite.AdminSiteRightsID;
					try
					{
						this.Options.FmConfiguration = this.Options.GetFmClient().GetConfiguration(this.Options.AdminSiteRightsId);
					}
					catch
					{
					}
				}
				else
				{
					this.IsRevitFM = false;
				}
				BuildRequest request = this.Options.CreateRequest();
				if (!this.Options.SkipVersionCheck)
				{
					try
					{
						// An invalid version always cancels. The newer-version prompt cancels only
						// when the user opens the download. A failed check shows a message and
						// returns with the buildings still disabled.
						ResponseVersionInfo versionInfo = request.GetVersionInfo(ResourceDecoder.GetString(1125791381));
						bool cancelled = false;
						((Dispatcher)state).Invoke(new Action(delegate()
						{
							string text = string.Empty;
							text += (string.IsNullOrEmpty(versionInfo.ExtraInformation) ? string.Empty : (versionInfo.ExtraInformation + Environment.NewLine));
							if (!versionInfo.VersionValid)
							{
								text += ResourceDecoder.GetString(1125787596);
								if (System.Windows.MessageBox.Show(text, ResourceDecoder.GetString(1125787470), MessageBoxButton.YesNo).Equals(MessageBoxResult.Yes))
								{
									Process.Start(this.Options.Settings.GetDownloadUrl());
								}
								cancelled = true;
							}
							if (versionInfo.NewVersionAvailable && !this.VersionPrompted)
							{
								text += "A newer version of CalbedexBIM is now released, you are using version " + RevitFilters.Settings.GetVersion();
								MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show(text, ResourceDecoder.GetString(1125786826), MessageBoxButton.YesNo);
								this.VersionPrompted = true;
								if (messageBoxResult.Equals(MessageBoxResult.Yes))
								{
									Process.Start(this.Options.Settings.GetDownloadUrl());
									cancelled = true;
								}
							}
						}));
						if (cancelled)
						{
							return;
						}
					}
					catch
					{
						System.Windows.MessageBox.Show(ResourceDecoder.GetString(1125788287));
						return;
					}
				}
				// A failed settings request leaves null, and the previous restrictions text stays.
				ExportSettings settings = null;
				try
				{
					settings = request.GetExportSettings(viewSite.ID, this.ProjectUid, this.ProjectNumber, 0);
				}
				catch
				{
				}
				this.ExportSettings = settings;
				if (this.ExportSettings != null)
				{
					this.AccountRestrictions = this.ExportSettings.ModelConflictMessage;
				}
				ViewBuilding[] loadedBuildings;
				try
				{
					loadedBuildings = request.GetBuildings(viewSite.ID).ToArray();
				}
				catch
				{
					loadedBuildings = null;
				}
				List<object> buildingItems = new List<object>();
				// A null array marks a failed request and yields a single error item. Otherwise
				// the same prompt and notice rules as for sites apply.
				if (loadedBuildings == null)
				{
					buildingItems.Add(new StatusItem<string>(ResourceDecoder.GetString(1125786888)));
				}
				else
				{
					if (loadedBuildings.Length > 1)
					{
						buildingItems.Add(new StatusItem<string>(ResourceDecoder.GetString(1125788165)));
					}
					else if (loadedBuildings.Length == 0)
					{
						buildingItems.Add(new StatusItem<string>(ResourceDecoder.GetString(1125788221)));
					}
					buildingItems.AddRange(loadedBuildings);
				}
				// The saved building id from the settings, if found in the list, overrides the
				// first item.
				object selected = buildingItems[0];
				if (settings != null && settings.SelectedBuildingID != 0)
				{
					foreach (object item in buildingItems)
					{
						ViewBuilding viewBuilding = item as ViewBuilding;
						if (viewBuilding != null && viewBuilding.BuildingID == settings.SelectedBuildingID)
						{
							selected = viewBuilding;
							break;
						}
					}
				}
				this.SelectedBuilding = selected;
				this.Buildings = buildingItems;
				// Selects the FM building whose BIM base id equals the chosen building's BaseID. A
				// status item gives null and no FM selection. Failures are logged, not shown.
				if (this.Options.IsRevitFm)
				{
					try
					{
						this.FmBuildingInfos = this.Options.GetFmClient().GetBuildings();
						List<FmBuildingInfo> infos = this.FmBuildingInfos;
						this.SelectedFmBuilding = ((infos == null) ? null : infos.FirstOrDefault((FmBuildingInfo info) => info.BimBuildingBaseId != null && info.BimBuildingBaseId == (this.SelectedBuilding as ViewBuilding)?.BaseID));
					}
					catch (Exception ex)
					{
						ErrorLogger.GetInstance().Log(ResourceDecoder.GetString(1125788611) + ex.Message + ResourceDecoder.GetString(1125790666), ex, true, false);
					}
				}
				this.BuildingsEnabled = true;
			}

			/// <summary>
			/// NextEnabled becomes true only for a ModelEntry. The settings request uses 0 for any
			/// site or model that is not selected.
			/// </summary>
			internal void RefreshModelItem(object state)
			{
				BuildRequest request = this.Options.CreateRequest();
				this.NextEnabled = (this.SelectedModelItem is ModelEntry);
				ModelEntry modelEntry = null;
				if (this.NextEnabled)
				{
					modelEntry = (ModelEntry)this.SelectedModelItem;
				}
				ViewBuildingModel buildingModel = modelEntry?.BuildingModel;
				ViewSite viewSite = this.SelectedSite as ViewSite;
				ExportSettings settings = null;
				try
				{
					settings = request.GetExportSettings((viewSite != null) ? viewSite.ID : 0, this.ProjectUid, this.ProjectNumber, (buildingModel != null) ? buildingModel.ID : 0);
				}
				catch
				{
					// On failure the restrictions show an error text and ExportSettings becomes
					// null.
					this.AccountRestrictions = ResourceDecoder.GetString(1125788640);
				}
				this.ExportSettings = settings;
				if (settings != null)
				{
					this.AccountRestrictions = settings.ModelConflictMessage;
				}
			}

			/// <summary>
			/// Precondition: FileName is non-null. For example, with separator S, file "a" + S +
			/// "old", model "new" and replaceSuffix true, the name is cut to "a" and becomes "a" +
			/// S + "new". An empty name or one equal to a resource value adds no suffix.
			/// </summary>
			internal static void ApplyModelFileName(ModelEntry entry, bool replaceSuffix)
			{
				string separator = ResourceDecoder.GetString(1125787240);
				if (entry.FileName.Contains(separator) && replaceSuffix)
				{
					entry.FileName = entry.FileName.Substring(0, entry.FileName.IndexOf(separator));
				}
				if (entry.ModelName != ResourceDecoder.GetString(1125788502) && entry.ModelName != string.Empty)
				{
					entry.FileName = entry.FileName + separator + entry.ModelName;
				}
			}

			/// <summary>
			/// A status item selected as building returns at once, and the model control stays
			/// disabled.
			/// </summary>
			internal void LoadBuildingModelsWorker(object state)
			{
				if (!(this.SelectedBuilding is ViewBuilding))
				{
					return;
				}
				ViewBuilding viewBuilding = (ViewBuilding)this.SelectedBuilding;
				BuildRequest request = this.Options.CreateRequest();
				List<ViewBuildingModel> models;
				try
				{
					models = request.GetBuildingModels(viewBuilding.BuildingID);
				}
				catch
				{
					models = null;
				}
				// If the settings request fails, the previous LevelsAllowed is kept.
				try
				{
					this.Options.LevelsAllowed = request.GetBuildingSettings(viewBuilding.BuildingID, null).LevelsAllowed;
				}
				catch
				{
				}
				List<object> modelItems = new List<object>();
				object selectedModelItem = null;
				if (models == null)
				{
					modelItems.Add(new ValueHolder<string>(ResourceDecoder.GetString(1125786888)));
				}
				else
				{
					List<ModelEntry> entries = new List<ModelEntry>();
					foreach (ViewBuildingModel viewBuildingModel in models)
					{
						ModelEntry entry = new ModelEntry
						{
							BuildingModel = viewBuildingModel,
							FileName = ((viewBuildingModel.MainUpload != null) ? viewBuildingModel.MainUpload.FileName : null),
							ModelName = viewBuildingModel.Name,
							Surroundings = viewBuildingModel.Surroundings
						};
						// Entries with no file name get a resource label, and the first of them
						// becomes the default selection.
						if (entry.FileName == string.Empty || entry.FileName == null)
						{
							entry.FileName = ResourceDecoder.GetString(1125788485);
							if (selectedModelItem == null)
							{
								selectedModelItem = entry;
							}
						}
						ExportViewModel.ApplyModelFileName(entry, false);
						entries.Add(entry);
					}
					// Items are ordered as header, extra entry, then server entries. The header
					// appears only when the server returned models.
					if (entries.Count > 0)
					{
						modelItems.Add(new ValueHolder<string>(ResourceDecoder.GetString(1125788530)));
					}
					// The extra entry, whose BuildingModel is null, is added unless an entry's
					// file name equals the project number. For example, zero models gives a list
					// holding only that entry, and it is selected.
					if (!entries.Any((ModelEntry entry) => entry.FileName == this.ProjectNumber))
					{
						modelItems.Add(new ModelEntry
						{
							FileName = ResourceDecoder.GetString(1125788515),
							ModelName = null,
							Surroundings = false,
							BuildingModel = null
						});
					}
					modelItems.AddRange(entries);
				}
				// Selection order: the saved model id from ExportSettings first, then the first
				// entry with no file name, then the first item.
				if (selectedModelItem == null)
				{
					selectedModelItem = modelItems[0];
				}
				if (this.ExportSettings != null && this.ExportSettings.SelectedModelID != 0)
				{
					foreach (object item in modelItems)
					{
						ModelEntry entry = item as ModelEntry;
						if (entry != null)
						{
							ViewBuildingModel buildingModel = entry.BuildingModel;
							if (buildingModel != null && buildingModel.ID == this.ExportSettings.SelectedModelID)
							{
								selectedModelItem = item;
								break;
							}
						}
					}
				}
				this.SelectedModelItem = selectedModelItem;
				this.BuildingModels = modelItems;
				this.BuildingModelsEnabled = true;
				// Runs on this same pool thread, fetching model-level settings and setting
				// NextEnabled.
				this.RefreshModelItem(null);
			}

			/// <summary>
			/// One item of the model list. A null BuildingModel marks the entry that
			/// ExportSelectedModel exports with model id 0.
			/// </summary>
			public class ModelEntry
			{
				private string fileName;

				public bool Surroundings;

				private string modelName;

				public ViewBuildingModel BuildingModel;

				public string FileName
				{
					get
					{
						return this.fileName;
					}
					set
					{
						this.fileName = value;
					}
				}

				public string ModelName
				{
					get
					{
						return this.modelName;
					}
					set
					{
						this.modelName = value;
					}
				}
			}
		}
	}
}
