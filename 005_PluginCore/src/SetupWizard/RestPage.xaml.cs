/*
 * Lets the user pick a site, a building and a building model from remote export services, then
 * checks the choice against the active Revit document and stores it in the shared ExportOptions.
 * ExportViewModel holds all list and selection state; the page's selection handlers clear the
 * dependent lists and queue the view model's loaders on the thread pool, which cascade site →
 * buildings → models → export settings. Loaders publish results through properties that raise
 * PropertyChanged, and a change of NextEnabled is posted back to the view model's creating context
 * so the page re-raises PageChanged. Options must be assigned and LoadSites called before any
 * selection handler runs. RunExport validates the selection, writes the chosen IDs into
 * ExportOptions and raises ExportFinished.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using PluginCore.RPC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Threading;
using Element = Autodesk.Revit.DB.Element;
using MessageBox = System.Windows.MessageBox;
using View = Autodesk.Revit.DB.View;
using Autodesk.Revit.UI;

namespace SetupWizard
{
   public partial class RestPage : System.Windows.Controls.UserControl, IExportPage {

      /// <summary>
      /// Raised only by RunExport, and only after every check has passed and the options are
      /// written; with no subscriber RunExport does nothing at all.
      /// </summary>
      public event ExportFinishedHandler ExportFinished;
      /// <summary>
      /// Re-raised from the view model's loaded handlers, which fire each time NextEnabled actually
      /// changes value.
      /// </summary>
      public event EventHandler PageChanged;

      /// <summary>
      /// Mirrors the view model flag, which LoadExportSettings sets true whenever the selected
      /// model entry is a ModelItem.
      /// </summary>
      public bool NextEnabled {
         get {
            return GetViewModel().NextEnabled;
         }
      }

      // Public
      public RestPage() {
         // Outside the designer a new view model becomes the DataContext; in design mode none is
         // created.
         this.InitializeComponent();

         // Initialize Model
         if(!DesignerProperties.GetIsInDesignMode(this)) {
            // The view model's AsyncOperation captures the synchronization context current at
            // construction, so building it here on the page's thread makes its SignalNextEnabled
            // posts arrive on that thread.
            ExportViewModel viewModel = new ExportViewModel();
            this.DataContext = viewModel;
            // SignalNextEnabled calls the loaded handlers with null sender and args, so
            // PageChanged receives those nulls.
            GetViewModel().AddLoadedHandler(delegate(object sender, EventArgs e) {
               if(PageChanged != null) {
                  PageChanged(sender, e);
               }
            });
         }
      }

      public string Title => ResourceText.GetString("Model");
      public bool SkipPage => false;

      /// <summary>
      /// Write-only; LoadSites and every loader dereference these options, so they must be set
      /// first.
      /// </summary>
      public ExportOptions Options {
         set {
            GetViewModel().Options = value;
         }
      }

      public ExportOptions GetOptions() {
         return GetViewModel().Options;
      }

      /// <summary>
      /// A DataContext of another type throws InvalidCastException here; a null DataContext yields
      /// null.
      /// </summary>
      public ExportViewModel GetViewModel() {
         ExportViewModel result = ((ExportViewModel) this.DataContext);
         return result;
      }

      /// <summary>
      /// Unlike the constructor, this does not attach the PageChanged forwarding handler to the new
      /// view model.
      /// </summary>
      public void SetViewModel(ExportViewModel value) {
         this.DataContext = value;
      }

      /// <summary>
      /// The list is emptied and disabled before the worker starts so nothing stale can be picked;
      /// the Dispatcher is passed as state because LoadSitesWork reads the active document through
      /// it.
      /// </summary>
      public void LoadSites() {
         GetViewModel().Sites = new List<object>() {};
         GetViewModel().SitesEnabled = false;
         ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadSitesWork), (object) this.Dispatcher);
      }

      /// <summary>
      /// Reads the current site, building and model, rejects a model uploaded from another project,
      /// fetches the server mapping and the stored drawing selection, and confirms that something
      /// in the document still matches that selection. Each failed check shows a message and
      /// returns before any option is written. On success the choices and the derived unique ID go
      /// into the options and ExportFinished fires.
      /// </summary>
      public void RunExport() {
         if(ExportFinished != null) {
            // Model
            ViewSite site = GetViewModel().SelectedSite as ViewSite;
            int siteID = site.ID;
            string proxyURL = site.ProxyUrl;
            int adminSiteRightsID = site.AdminSiteRightsID;

            ViewBuilding building = (GetViewModel().SelectedBuilding as ViewBuilding);
            int buildingID = building.BuildingID;
            int buildingBase = building.BaseID;


            ExportViewModel.ModelItem model = (ExportViewModel.ModelItem)GetViewModel().SelectedModelItem;
            // The placeholder entry has no BuildingModel, giving model ID 0 and a null upload ID,
            // which skips the origin check below.
            int modelID = model.BuildingModel == null ? 0 : model.BuildingModel.ID;
            string uploadExternalID = model.BuildingModel == null ? null : model.BuildingModel.MainUpload?.ExternalID;

            // Check if this build matches the caller. Prevents the user from selecting models built
            // from other files...
            if(uploadExternalID != null && uploadExternalID != GetViewModel().ProjectUid) {
               // Example: a model whose main upload carries another project's UniqueId differs
               // from ProjectUid and is refused here.
               MessageBox.Show(ResourceText.GetString("IDS_INCOMPATIBLE_MODEL_SELECTED"));
               return;
            }

            var service = GetViewModel().Options.ProxyService();
            // The mapping is looked up by site, building, model and both project identifiers; null
            // means the server has none.
            var selection = service.GetBuildingModelSelection(siteID, buildingID, modelID, GetViewModel().ProjectUid, GetViewModel().ProjectKey);
            if(selection == null) {
               MessageBox.Show(ResourceText.GetString("MSG_NO_MAPPING_FOUND"));
               return;
            }

            string extID = selection.BuildingModelExternalId;
            // A blank or whitespace external ID is treated as absent, so "  " becomes null and a
            // fresh GUID is generated below instead.
            if(extID != null && extID.Trim() == string.Empty) {
               extID = null;
            }

            string uniqueID = extID ?? Guid.NewGuid().ToString();

            bool hasBuild = false;

            // Each Revit UniqueId below is compared both raw and as transformed by
            // GetActualUniqueIdString with these bytes, so stored identifiers in either form are
            // recognised.
            byte[] keyBytes = Encoding.UTF8.GetBytes(uniqueID);

            var cfg = service.GetDrawingExportSettings(buildingID, modelID);

            string geometrySelection = null;
            // The stored selection is cut at its marker for the comparison below, while the full
            // string is passed on to the options.
            if(cfg.BuildingModel?.MainUpload?.GeometrySelection != null) {
               geometrySelection = ViewSelectionControl.StripAfterMarker(cfg.BuildingModel.MainUpload.GeometrySelection);

               // Restore geometry selection
               GetOptions().DrawingGeometrySelectionGroup(cfg.BuildingModel.MainUpload.GeometrySelection);
            }


            // Stored sheets, views or rooms mean the model must contain at least one of them; with
            // none stored, anything the document holds is accepted.
            if(cfg.Sheets.Any() || cfg.Views.Any() || (cfg.Rooms != null && cfg.Rooms.Any())) {

               // ...with some fragment selection, be smart about it
               if(!string.IsNullOrWhiteSpace(geometrySelection)) {
                  // First try to match the stored geometry selection against the unique IDs of the views
                  foreach(View v in RevitViewHelper.GetViews(GetOptions().GetActiveDocument())) {
                     if(RevitViewHelper.GetActualUniqueIdString(v.UniqueId, keyBytes) == geometrySelection || v.UniqueId == geometrySelection) {
                        hasBuild = true;
                        break;
                     }
                  }
               }

               // Try matching the actual unique ID - may be using an external ID
               if(!hasBuild) {
                  // The else branch is reached only when sheets and views are empty, so by the
                  // outer test Rooms is then non-null and non-empty.
                  if(cfg.Sheets.Any() || cfg.Views.Any()) {
                     // Candidates are the ExternalID of every stored sheet and view.
                     var fragments = cfg.Sheets.Concat(cfg.Views).Select(c => c.ExternalID).ToArray();

                     // Perform an initial sanity check against all project views + schedules.
                     foreach(Autodesk.Revit.DB.View v in RevitViewHelper.GetAllViews(GetOptions().GetActiveDocument(), true, true)) {
                        var vid = RevitViewHelper.GetActualUniqueIdString(v.UniqueId, keyBytes);
                        if(fragments.Contains(vid) || fragments.Contains(v.UniqueId)) {
                           hasBuild = true;
                           break;
                        }
                     }
                  } else {
                     // Rooms only - match against the project's spatial elements
                     IEnumerable<string> roomUniqueIds = cfg.Rooms.Select(c => c.UniqueID);

                     // Any stops at the first spatial element whose raw or transformed UniqueId is
                     // among the stored room IDs.
                     hasBuild = new FilteredElementCollector(GetOptions().GetActiveDocument()).OfClass(typeof(SpatialElement)).Any(r => roomUniqueIds.Contains(RevitViewHelper.GetActualUniqueIdString(r.UniqueId, keyBytes)) || roomUniqueIds.Contains(r.UniqueId));
                  }
               }
            } else {
               // No selection - what you build is what you get
               hasBuild = true;
            }

            if(!hasBuild) {
               MessageBox.Show(ResourceText.GetString("MSG_NO_CONFIG_MATCH"));
               return;
            }

            // The server can ask for confirmation; answering No returns before any option is
            // changed.
            if(selection.ShowMsgBox) {
               if(MessageBox.Show(selection.DisplayMessage, selection.Title, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No) {
                  return;
               }
            }

            // From here on options are written; a failure in the account check below returns after
            // these assignments and leaves them in place.
            GetOptions().SiteID = siteID;
            GetOptions().ProxyUrl = proxyURL;
            GetOptions().AdminSiteRightsID = adminSiteRightsID;
            GetOptions().BuildingID = buildingID;
            GetOptions().BuildingBase = buildingBase;
            GetOptions().ModelID = modelID;
            // UploadExternalID receives the mapping's external ID (null when blank), while
            // UploadExtID receives the selected model's main upload ID.
            GetOptions().UploadExternalID = extID;
            GetOptions().UploadExtID = uploadExternalID;
            GetOptions().ModelName = model.ModelName;
            GetOptions().ModelSurroundings = model.HasSurroundings;

            // For a model with surroundings the call is marked as coming from the build page and
            // the used-model and instance lists restart empty.
            if(GetOptions().ModelSurroundings) {
               GetOptions().IsCallFromBuildPage = true;
               GetOptions().IsCallFromSubmitPage = false;
               GetOptions().IsCallFromHandOverPage = false;
               GetOptions().UsedModels = new List<ExportOptions.ExportItem>();
               GetOptions().DocumentInstances = new List<ExportOptions.ExportItem>();
            }

            if(GetOptions().IsRevitFM) {
               // These two admin site rights IDs use a proxy URL from resources instead of the
               // site's own one, the same rule LoadBuildings applies.
               if(adminSiteRightsID == 1344 || adminSiteRightsID == 1345) {
                  GetOptions().ProxyUrl = ResourceText.GetString("IDS_STRING4283");
               }

               // No try here, so an exception from the FM service leaves RunExport without raising
               // ExportFinished.
               GetOptions().AdminSiteRightsValue = GetOptions().FmService().GetAdminSiteRightsValue(GetOptions().AdminSiteRightsID);
            } else if(!string.IsNullOrWhiteSpace(GetOptions().Settings.GetAccount().GetCompoundUid())) {
               // Check if we might have compatibility issues with this build.
               try {
                  // Runs only when the account has a non-blank compound UID; the response is kept
                  // on the options.
                  ExportClient exportClient = new ExportClient(GetOptions().ServiceUrl, 0, GetOptions().Settings.GetAccount().GetCompoundUid(), CADProgramEnum.Revit);
                  GetOptions().BuildingModelsResponse = exportClient.GetDrawingExport(adminSiteRightsID, modelID);
               } catch(Exception e) {
                  // Any exception ends the run without raising ExportFinished;
                  // UnavailableException gets a login hint, every other type the no-mapping
                  // message.
                  if(e is ExportClient.ServiceException) {
                     System.Windows.MessageBox.Show(e.Message);
                  }
                  if(e is ExportClient.UnavailableException) {
                     System.Windows.MessageBox.Show("Unable to authenticate with the service. Please go to the Settings page and Login with your Examplesoft account, or provide your FM user-account credentials again.");
                  } else {
                     System.Windows.MessageBox.Show(ResourceText.GetString("MSG_NO_MAPPING_FOUND"));
                  }
                  return;
               }
            }

            // Always do this
            GetOptions().RestApiPMUID = uniqueID;

            // Complete build page
            ExportFinished();
         }
      }

      #region Private Methods
      /// <summary>
      /// Clears and disables the buildings, FM buildings, models and Next before queuing
      /// LoadBuildings for the current SelectedSite; the Dispatcher is passed because LoadBuildings
      /// shows its version prompts through it.
      /// </summary>
      private void Buildings_SelectionChanged(object sender, SelectionChangedEventArgs e) {
         GetViewModel().Buildings = new System.Collections.Generic.List<object>();
         GetViewModel().FmBuildingInfos = new System.Collections.Generic.List<PluginCore.RPC.FmBuildingInfo>();
         GetViewModel().BuildingsEnabled = false;
         GetViewModel().BuildingModels = new System.Collections.Generic.List<object>();
         GetViewModel().BuildingModelsEnabled = false;
         GetViewModel().NextEnabled = false;
         ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadBuildings), (object) this.Dispatcher);
      }
      /// <summary>
      /// LoadBuildingModels ignores its state argument, so no Dispatcher is passed.
      /// </summary>
      private void BuildingModels_SelectionChanged(object sender, SelectionChangedEventArgs e) {
         GetViewModel().BuildingModels = new System.Collections.Generic.List<object>();
         GetViewModel().BuildingModelsEnabled = false;
         GetViewModel().NextEnabled = false;
         ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadBuildingModels));
      }

      /// <summary>
      /// For an FM building not yet linked to a base ID, links it with AttachNextPmasToBuilding and
      /// reloads buildings synchronously on this thread; LoadBuildings replaces FmBuildingInfos, so
      /// the FM entry is found again by MasterId. The matching ViewBuilding is then selected by
      /// BaseID and the model list reloaded.
      /// </summary>
      private void Buildings_SelectionChanged_1(object sender, SelectionChangedEventArgs e) {
         if(GetViewModel().SelectedFmBuilding != null) {
            if(!GetViewModel().SelectedFmBuilding.BimBuildingBaseId.HasValue) {
               var masterId = GetViewModel().SelectedFmBuilding.MasterId;
               GetOptions().FmService().AttachNextPmasToBuilding(masterId);
               // Called on the UI thread, the Dispatcher.Invoke calls inside LoadBuildings run
               // inline rather than blocking.
               GetViewModel().LoadBuildings(this.Dispatcher);
               GetViewModel().SelectedFmBuilding = GetViewModel().FmBuildingInfos?.FirstOrDefault(c => c.MasterId == masterId);
            }
            // Manually set the current building, based on the BimBuildingBaseId
            GetViewModel().SelectedBuilding = GetViewModel().Buildings.Where(c => c is ViewBuilding).FirstOrDefault(c => (c as ViewBuilding).BaseID == GetViewModel().SelectedFmBuilding?.BimBuildingBaseId);

            // The handler reads neither argument, so nulls are enough.
            BuildingModels_SelectionChanged(null, null);
         }
      }
      private void BuildingModels_SelectionChanged_1(object sender, SelectionChangedEventArgs e) {
         // Clearing the selection leaves AddedItems empty and loads nothing.
         if(e.AddedItems.Count > 0) {
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetViewModel().LoadExportSettings));
         }
      }
      /// <summary>
      /// Opens a fixed help page through the shell's default handler.
      /// </summary>
      private void HelpLink_Click(object sender, RoutedEventArgs e) {
         System.Diagnostics.Process.Start("http://support.example/infows/bv_revit_answer2.asp?id=19233");
      }
      
      /// <summary>
      /// Opens the model edit dialog for the selected model, or a blank one when no model or
      /// building is selected. Afterwards an accepted dialog writes name and surroundings back to
      /// the item, and with no item selected the model list is reloaded.
      /// </summary>
      private void query_php_Click(object sender, RoutedEventArgs e) {
         ExportViewModel.ModelItem selectedBuildingModelItem = null;

         // Kind of funky, work around since we don't have a parent container...
         DependencyObject parent = this;
         while(parent != null && !(parent is Window)) {
            parent = VisualTreeHelper.GetParent(parent);
         }

         int? buildingID = (GetViewModel().SelectedBuilding as ViewBuilding)?.BuildingID;
         selectedBuildingModelItem = GetViewModel().SelectedModelItem as ExportViewModel.ModelItem;

         bool hasLevels = false;
         ModelEditDialog m;
         if(selectedBuildingModelItem != null && buildingID.HasValue) {
            try {
               // For the placeholder item BuildingModel is null; that exception, like a failed
               // request, is caught here and hasLevels stays false.
               hasLevels = GetOptions().ProxyService().GetDrawingExportSettings(buildingID.Value, selectedBuildingModelItem.BuildingModel.ID).Sheets.Count > 0;
            } catch {
            }
            // When no Window is found above this control, parent is null and the dialog gets a
            // null owner.
            m = new ModelEditDialog(parent as Window, selectedBuildingModelItem.ModelName, selectedBuildingModelItem.HasSurroundings, hasLevels);
         } else {
            m = new ModelEditDialog(parent as Window, string.Empty, false, hasLevels);
         }

         WindowManager.GetInstance().ShowDialog(m, null, null);

         if(selectedBuildingModelItem != null) {
            // Only an accepted dialog copies the values back.
            if(m.DialogResult == true) {
               selectedBuildingModelItem.ModelName = m.ModelName;
               selectedBuildingModelItem.HasSurroundings = m.Surroundings;
               // Passing true strips an existing model suffix from the file name before the new
               // name is appended.
               ExportViewModel.ApplyModelName(selectedBuildingModelItem, true);
            }
         } else {
            // Reloads the list so an entry created through the dialog can show up.
            BuildingModels_SelectionChanged(this, null);
         }
      }
      /// <summary>
      /// Lets the user pick an FM building; an unlinked pick is linked and the buildings reloaded,
      /// after which the FM entry is looked up by MasterId in the refreshed list and its BaseID
      /// selects the building. Cancelling or picking nothing changes no state.
      /// </summary>
      private void FmSpacesLink_Click(object sender, RoutedEventArgs e) {
         FmBuildingPicker m = new FmBuildingPicker(GetViewModel().FmBuildingInfos);
         WindowManager.GetInstance().ShowDialog(m, null, null);

         if(m.SelectedFmBuilding != null) {
            if(!m.SelectedFmBuilding.BimBuildingBaseId.HasValue) {
               GetOptions().FmService().AttachNextPmasToBuilding(m.SelectedFmBuilding.MasterId);
               GetViewModel().LoadBuildings(this.Dispatcher);
            }

            GetViewModel().SelectedFmBuilding = GetViewModel().FmBuildingInfos.FirstOrDefault(c => c.MasterId == m.SelectedFmBuilding.MasterId);

            // Only set the building, not the site after the update
            GetViewModel().SelectedBuilding = GetViewModel().Buildings.Where(c => c is ViewBuilding).FirstOrDefault(c => (c as ViewBuilding).BaseID == GetViewModel().SelectedFmBuilding.BimBuildingBaseId);
         }
      }

      #endregion

      /// <summary>
      /// Binding source for the page. Loaders run on pool threads and publish by assigning new
      /// lists and selections, and each setter raises PropertyChanged only when the stored value
      /// changes, by reference for lists and objects.
      /// </summary>
      public class ExportViewModel : System.ComponentModel.INotifyPropertyChanged {
         /// <summary>
         /// Backing field for Options; IsRevitFM reads and writes through it.
         /// </summary>
         ExportOptions o;

         /// <summary>
         /// One row of the model list; a null BuildingModel marks the placeholder row added when no
         /// uploaded file matches this project.
         /// </summary>
         public class ModelItem {
            private string _fileName;
            public bool HasSurroundings;
            private string _modelName;
            public ViewBuildingModel BuildingModel;
            public string FileName {
               get {
                  return _fileName;
               }
               set {
                  _fileName = value;
               }
            }
            public string ModelName {
               get {
                  return _modelName;
               }
               set {
                  _modelName = value;
               }
            }
         }

         /// <summary>
         /// Both are filled by LoadSitesWork from the active document and are sent with every
         /// settings request; ProjectUid also drives the origin check in RunExport.
         /// </summary>
         public string ProjectUid;
         public string ProjectKey;
         // Site / Account restrictions
         public List<List<ViewSite>> siteGroups;
         /// <summary>
         /// Keeps the update prompt in LoadBuildings to once per view model.
         /// </summary>
         public bool versionPrompted;

         /// <summary>
         /// Invoked by SignalNextEnabled; changed only through the two methods below.
         /// </summary>
         private EventHandler loadedHandlers;
         /// <summary>
         /// Captures the synchronization context current when the view model is constructed; Post
         /// marshals calls onto it.
         /// </summary>
         private System.ComponentModel.AsyncOperation asyncOperation = System.ComponentModel.AsyncOperationManager.CreateOperation(null);

         public ExportViewModel() {
            // Manually initialized.
            _sites = new List<object>();
            // Lists start empty so bindings never see null before the first load.
            _buildings = new List<object>();
            _buildingModels = new List<object>();
         }

         public ExportOptions Options {
            get {
               return o;
            }
            set {
               o = value;
            }
         }

         /// <summary>
         /// Lock-free add: combine with the current delegate and swap it in only if the field still
         /// holds what was read, retrying otherwise, so concurrent adds are not lost.
         /// </summary>
         public void AddLoadedHandler(EventHandler value) {
            EventHandler handler2;
            EventHandler loaded = loadedHandlers;
            do {
               handler2 = loaded;
               EventHandler handler3 = (EventHandler) Delegate.Combine(handler2, value);
               loaded = System.Threading.Interlocked.CompareExchange(ref loadedHandlers, handler3, handler2);
            } while (loaded != handler2);
         }
         /// <summary>
         /// Same retry loop as AddLoadedHandler; removing a handler that is not present leaves the
         /// delegate unchanged.
         /// </summary>
         public void RemoveLoadedHandler(EventHandler value) {
            EventHandler handler2;
            EventHandler loaded = loadedHandlers;
            do {
               handler2 = loaded;
               EventHandler handler3 = (EventHandler) Delegate.Remove(handler2, value);
               loaded = System.Threading.Interlocked.CompareExchange(ref loadedHandlers, handler3, handler2);
            } while (loaded != handler2);
         }

         private List<object> _sites {
            get;
            set;
         }
         /// <summary>
         /// Comparison is by reference, so changing the existing list in place raises nothing;
         /// loaders always assign a new list.
         /// </summary>
         public List<object> Sites {
            get {
               return _sites;
            }
            set {
               if(_sites != value) {
                  _sites = value;
                  OnPropertyChanged("Sites");
               }
            }
         }
         private string _accountRestrictions;
         /// <summary>
         /// Holds the ModelConflictMessage of the most recent export settings, an error text after
         /// a failed fetch, or empty when no site is selected.
         /// </summary>
         public string AccountRestrictions {
            get {
               return _accountRestrictions;
            }
            set {
               if(_accountRestrictions != value) {
                  _accountRestrictions = value;
                  OnPropertyChanged("AccountRestrictions");
               }
            }
         }

         // Building
         private List<object> _buildings {
            get;
            set;
         }
         public List<object> Buildings {
            get {
               return _buildings;
            }
            set {
               if(_buildings != value) {
                  _buildings = value;
                  OnPropertyChanged("Buildings");
               }
            }
         }

         private List<PluginCore.RPC.FmBuildingInfo> _fmBuildingInfos;
         public List<PluginCore.RPC.FmBuildingInfo> FmBuildingInfos {
            get {
               return _fmBuildingInfos;
            }
            set {
               if(_fmBuildingInfos != value) {
                  _fmBuildingInfos = value;
                  // The notification name comes from a resource lookup by numeric key rather than
                  // a literal.
                  OnPropertyChanged(ResourceText.GetString(-417503549));
               }
            }
         }

         // Buildingmodelexports
         private List<object> _buildingModels {
            get;
            set;
         }
         public List<object> BuildingModels {
            get {
               return _buildingModels;
            }
            set {
               if(_buildingModels != value) {
                  _buildingModels = value;
                  OnPropertyChanged("BuildingModels");
               }
            }
         }

         // UI-related data
         private bool _sitesEnabled;
         /// <summary>
         /// Enabled flags are set true by the loaders only after their list and selection are
         /// assigned.
         /// </summary>
         public bool SitesEnabled {
            get {
               return _sitesEnabled;
            }
            set {
               if(_sitesEnabled != value) {
                  _sitesEnabled = value;
                  OnPropertyChanged("SitesEnabled");
               }
            }
         }
         private bool _buildingsEnabled;
         public bool BuildingsEnabled {
            get {
               return _buildingsEnabled;
            }
            set {
               if(_buildingsEnabled != value) {
                  _buildingsEnabled = value;
                  OnPropertyChanged("BuildingsEnabled");
               }
            }
         }
         private bool _buildingModelsEnabled;
         /// <summary>
         /// Also raises BuildingModelsOK so bindings on that name re-evaluate.
         /// </summary>
         public bool BuildingModelsEnabled {
            get {
               return _buildingModelsEnabled;
            }
            set {
               if(_buildingModelsEnabled != value) {
                  _buildingModelsEnabled = value;
                  OnPropertyChanged("BuildingModelsEnabled");
                  OnPropertyChanged("BuildingModelsOK");
               }
            }
         }

         /// <summary>
         /// Stored in Options, so Options must be set before this is read or written.
         /// </summary>
         public bool IsRevitFM {
            get {
               return Options.IsRevitFM;
            }
            set {
               if(Options.IsRevitFM != value) {
                  Options.IsRevitFM = value;
                  OnPropertyChanged("IsRevitFM");
               }
            }
         }

         private PluginCore.RPC.ExportSettings _exportSettings;
         /// <summary>
         /// Replaced by each settings fetch; LoadBuildingModels uses its SelectedModelID to
         /// preselect a model.
         /// </summary>
         public PluginCore.RPC.ExportSettings ExportSettings {
            get {
               return _exportSettings;
            }
            set {
               if(_exportSettings != value) {
                  _exportSettings = value;
                  OnPropertyChanged(ResourceText.GetString(-417503324));
               }
            }
         }
         private bool _nextEnabled;
         /// <summary>
         /// On a real change this raises two notifications and posts SignalNextEnabled to the
         /// captured context, so PageChanged reaches the page on its own thread even when a pool
         /// thread sets the flag.
         /// </summary>
         public bool NextEnabled {
            get {
               return _nextEnabled;
            }
            set {
               if(_nextEnabled != value) {
                  _nextEnabled = value;
                  OnPropertyChanged("NextEnabled");
                  OnPropertyChanged(ResourceText.GetString(-417497797));
                  asyncOperation.Post(new SendOrPostCallback(SignalNextEnabled), null);
               }
            }
         }
         private object _selectedSite {
            get;
            set;
         }
         public object SelectedSite {
            get {
               return _selectedSite;
            }
            set {
               if(_selectedSite != value) {
                  _selectedSite = value;
                  OnPropertyChanged("SelectedSite");
               }
            }
         }
         private object _selectedBuilding {
            get;
            set;
         }
         public object SelectedBuilding {
            get {
               return _selectedBuilding;
            }
            set {
               if(_selectedBuilding != value) {
                  _selectedBuilding = value;
                  OnPropertyChanged("SelectedBuilding");
               }
            }
         }

         private PluginCore.RPC.FmBuildingInfo _selectedFmBuilding;
         public PluginCore.RPC.FmBuildingInfo SelectedFmBuilding {
            get {
               return _selectedFmBuilding;
            }
            set {
               if(_selectedFmBuilding != value) {
                  _selectedFmBuilding = value;
                  OnPropertyChanged(ResourceText.GetString(-417503239));
               }
            }
         }
         private object _selectedModelItem {
            get;
            set;
         }
         /// <summary>
         /// Also raises BuildingModelsOK, as BuildingModelsEnabled does.
         /// </summary>
         public object SelectedModelItem {
            get {
               return _selectedModelItem;
            }
            set {
               if(_selectedModelItem != value) {
                  _selectedModelItem = value;
                  OnPropertyChanged("SelectedModelItem");
                  OnPropertyChanged("BuildingModelsOK");
               }
            }
         }
         private string _message;
         public string Message {
            get {
               return _message;
            }
            set {
               if(_message != value) {
                  _message = value;
                  OnPropertyChanged("Message");
               }
            }
         }

         /// <summary>
         /// Raised on whichever thread sets the property, which for the loaders is a pool thread.
         /// </summary>
         protected void OnPropertyChanged(string name) {
            if(PropertyChanged != null) {
               PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
         }
         public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

         /// <summary>
         /// Expects a Dispatcher as state and reads the project identifiers through it, blocking
         /// until done. One service per site source supplies a group of sites, and all groups are
         /// flattened into one list. The stored export settings of the first source that names a
         /// matching site pick the default selection, then site names get application codes and the
         /// list is published and enabled.
         /// </summary>
         internal void LoadSitesWork(object state) {

            ((Dispatcher) state).Invoke(new MethodInvoker(delegate {
               ProjectUid = Options.GetActiveDocument().ProjectInformation.UniqueId.ToString();
               ProjectKey = SiteIndex.GetSheetFileName(Options.GetActiveDocument());
            }), new object[] { });

            List<RevitExportService> siteConnections = new List<RevitExportService>();
            foreach(SiteSource s in Options.Settings.GetSiteSources()) {
               siteConnections.Add(new RevitExportService(Options.ServiceUrl, s.GetUrl()));
            }

            siteGroups = new List<List<ViewSite>>();

            {
               List<object> sites = new List<object>();
               try {
                  foreach(RevitExportService connection in siteConnections) {
                     siteGroups.Add(connection.GetViewSites());
                  }
                  var sitesList = siteGroups.SelectMany(pem => pem).ToList();

                  // Example: two sites give a prompt entry at index 0 followed by both sites; a
                  // single site stands alone at index 0 and becomes the default.
                  if(sitesList.Count > 1) {
                     sites.Add(new StatusItem<string>(ResourceText.GetString("MSG_SELECT_SITE")));
                  } else if(sitesList.Count == 0) {
                     sites.Add(new StatusItem<string>(ResourceText.GetString("MSG_NO_SITES_FOUND")));
                  }

                  sites.AddRange(sitesList);
               } catch(Exception) {
                  // A failing source stops the loop, so siteGroups keeps only the groups fetched
                  // before it and no sites are listed.
                  sites.Add(new StatusItem<string>(ResourceText.GetString("MSG_ERR_SITE_CONNECTION")));
               }

               {
                  // Every path above adds at least one entry, so index 0 exists.
                  object selectedSite = sites[0];

                  int st = 0;
                  bool found = false;
                  foreach(RevitExportService connection in siteConnections) {
                     // Groups were added in connection order up to the first failure, so this
                     // index test limits the lookup to connections that returned sites.
                     if(st < siteGroups.Count && !found) {
                        PluginCore.RPC.ExportSettings settings = null;
                        try {
                           settings = connection.GetExportSettings(0, ProjectUid, ProjectKey, 0);
                        } catch {
                        }
                        // Overwritten for each connection tried, so it ends with the settings of
                        // the last connection queried.
                        ExportSettings = settings;

                        // Is this the site stored in the export settings?
                        if(settings != null && settings.SelectedSiteID != 0) {
                           foreach(object candidate in sites) {
                              ViewSite site = candidate as ViewSite;
                              // The site must also belong to this connection's group, so a
                              // matching ID from another source is not taken.
                              if(site != null && site.ID == settings.SelectedSiteID && siteGroups[st].Contains(site)) {
                                 selectedSite = site;
                                 found = true;
                                 break;
                              }
                           }
                        }
                     }
                     st++;
                  }

                  foreach(object o in sites) {
                     ViewSite site = o as ViewSite;
                     if(site != null) {
                        var applications = new StringBuilder();
                        foreach(ViewSiteApplicationTypeEnum app in site.Applications.Distinct()) {
                           if(applications.Length > 0) {
                              applications.Append(", ");
                           }
                           // Each distinct application is written as its enum name after these
                           // replacements, and the codes are joined by ", " in front of the name,
                           // e.g. two applications give "X, Y - Name".
                           String appName = app.ToString()
                                  .Replace("BuildingPassport", "BP")
                                  .Replace("CalbedexFM", "P")
                                  .Replace("iCAFM", "K");

                           applications.Append(appName);
                        }

                        if(applications.Length > 0) {
                           site.Name = applications + " - " + site.Name;
                        }
                     }
                  }

                  SelectedSite = selectedSite;
                  Sites = sites;

                  // Restrictions are shown only when settings exist and a real site, not a status
                  // item, is selected.
                  if(ExportSettings != null && SelectedSite is ViewSite) {
                     AccountRestrictions = ExportSettings.ModelConflictMessage;
                  }

                  SitesEnabled = true;
               }
            }
         }

         /// <summary>
         /// Does nothing but clear the restrictions when a status item is selected. Otherwise it
         /// points the settings and project table at the selected site's group, sets up FM state
         /// for FM sites, and runs the version check, which can end loading. Stored export settings
         /// and the building list follow, with a preselected building, the FM buildings for FM
         /// sites, and finally the enabled flag.
         /// </summary>
         internal void LoadBuildings(object state) {
            if(!(SelectedSite is ViewSite)) {
               AccountRestrictions = string.Empty;
               return;
            }

            ViewSite selectedSite = (ViewSite)SelectedSite;

            // The first group containing the selected site decides the virtual site index.
            for(int st = 0; st < siteGroups.Count; st++) {
               if(siteGroups[st].Contains(selectedSite)) {
                  Options.Settings.SetVirtualSite(st);
                  SiteIndex.ProjectTable.SetVirtualSite(st);
                  break;
               }
            }

            if(selectedSite.Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM)) {
               IsRevitFM = true;
               Options.ProxyUrl = selectedSite.ProxyUrl;
               if(selectedSite.AdminSiteRightsID == 1344 || selectedSite.AdminSiteRightsID == 1345) {
                  Options.ProxyUrl = ResourceText.GetString("IDS_STRING4283");
               }
               Options.AdminSiteRightsID = selectedSite.AdminSiteRightsID;
               try {
                  // A failed rights lookup is ignored and the previous value remains.
                  Options.AdminSiteRightsValue = Options.FmService().GetAdminSiteRightsValue(Options.AdminSiteRightsID);
               } catch {
               }
            } else {
               IsRevitFM = false;
            }

            var service = Options.ProxyService();
            // Unauthenticated addresses skip the version check entirely.
            if(!Options.IsUnauthenticatedAddress) {
               try {
                  PluginCore.RPC.ResponseVersionInfo versionResponse = service.GetVersionInfo(ResourceText.GetString(-417499921));
                  bool shouldExit = false;

                  // Present a nice error if needed
                  ((Dispatcher) state).Invoke(new MethodInvoker(delegate {
                     string message = string.Empty;
                     // The text accumulates: extra information first, then each warning, so when
                     // the version is invalid and an update exists the second prompt repeats the
                     // first warning too.
                     message += !string.IsNullOrEmpty(versionResponse.ExtraInformation) ? versionResponse.ExtraInformation + Environment.NewLine : string.Empty;

                     if(!versionResponse.VersionValid) {
                        message += ResourceText.GetString("MSG_WARNING_VERSION_ADDON");
                        if(MessageBox.Show(message, ResourceText.GetString("IDS_STRING3031"), System.Windows.MessageBoxButton.YesNo).Equals(System.Windows.MessageBoxResult.Yes)) {
                           System.Diagnostics.Process.Start(Options.Settings.GetAddOnUrl());
                        }
                        shouldExit = true;
                     }

                     // Declining the update lets loading continue; accepting opens the add-on page
                     // and ends it.
                     if(versionResponse.NewVersionAvailable && !versionPrompted) {
                        message += ResourceText.GetString("MSG_EXCRPC_UPDATE_REQUEST");
                        System.Windows.MessageBoxResult result = MessageBox.Show(message, ResourceText.GetString("MSG_UPDATE_PLUGIN_HEADER"), System.Windows.MessageBoxButton.YesNo);
                        versionPrompted = true;
                        if(result.Equals(System.Windows.MessageBoxResult.Yes)) {
                           System.Diagnostics.Process.Start(Options.Settings.GetAddOnUrl());
                           shouldExit = true;
                        }
                     }
                  }), new object[] { });

                  if(shouldExit) {
                     return;
                  }
               } catch {
                  // Any exception in the check shows this message and stops loading, leaving
                  // buildings disabled as the selection handler left them.
                  System.Windows.MessageBox.Show(ResourceText.GetString("IDS_STRING4253"));
                  return;
               }
            }

            PluginCore.RPC.ExportSettings exportSettings = null;
            try {
               // Model ID 0 asks for site-level settings; a failure leaves null, which also clears
               // ExportSettings below.
               exportSettings = service.GetExportSettings(selectedSite.ID, ProjectUid, ProjectKey, 0);
            } catch {
            }

            ExportSettings = exportSettings;
            if(ExportSettings != null) {
               AccountRestrictions = ExportSettings.ModelConflictMessage;
            }

            // Get buildings and initialize Buildings
            ViewBuilding[] buildings;
            try {
               buildings = service.GetViewBuildings(selectedSite.ID).ToArray();
            } catch {
               buildings = null;
            }

            {
               List<object> selectableBuildings = new List<object>();

               // A failed request lists only the error entry, which then becomes the selection.
               if(buildings == null) {
                  // Show message if error occurred or if no buildings found
                  selectableBuildings.Add(new StatusItem<string>(ResourceText.GetString("MSG_ERR_SITE_CONNECTION")));
               } else {
                  if(buildings.Length > 1) {
                     selectableBuildings.Add(new StatusItem<string>(ResourceText.GetString("MSG_SELECT_BUILDING")));
                  } else if(buildings.Length == 0) {
                     selectableBuildings.Add(new StatusItem<string>(ResourceText.GetString("MSG_NO_BUILDINGS_FOUND")));
                  }

                  selectableBuildings.AddRange(buildings);
               }

               // Select previous opened BuildingID, or first item buildings collection.
               object selectedBuilding = selectableBuildings[0];
               // A stored building ID overrides index 0, which is a status entry when there are
               // zero or several buildings and the lone building when there is exactly one.
               if(exportSettings != null && exportSettings.SelectedBuildingID != 0) {
                  foreach(object o in selectableBuildings) {
                     if(o is ViewBuilding) {
                        ViewBuilding building = o as ViewBuilding;
                        if(building.BuildingID == exportSettings.SelectedBuildingID) {
                           selectedBuilding = building;
                           break;
                        }
                     }
                  }
               }

               // The selection is assigned before the list is replaced.
               SelectedBuilding = selectedBuilding;

               Buildings = selectableBuildings;
            }

            // The default FM building is the one whose BimBuildingBaseId equals the selected
            // building's BaseID, or none when a status entry is selected; failures are logged, not
            // shown.
            if(Options.IsRevitFM) {
               try {
                  FmBuildingInfos = Options.FmService().GetMatchingFmBuildings();

                  // Initialize default
                  SelectedFmBuilding = FmBuildingInfos?.FirstOrDefault(c => c.BimBuildingBaseId.HasValue && c.BimBuildingBaseId == (SelectedBuilding as ViewBuilding)?.BaseID);
               } catch(Exception e) {
                  Logger.GetInstance().Log(ResourceText.GetString("IDS_STRING4285") + e.Message + ResourceText.GetString("IDS_STRING4286"), e, true, false);
               }
            }

            BuildingsEnabled = true;
         }

         /// <summary>
         /// Enables Next exactly when a ModelItem, placeholder included, is selected, then fetches
         /// settings for the current site and model, sending 0 for a missing site or model. A
         /// failed fetch puts an error text into AccountRestrictions and clears ExportSettings.
         /// </summary>
         internal void LoadExportSettings(object state) {
            var service = Options.ProxyService();
            NextEnabled = SelectedModelItem is ModelItem;
            PluginCore.RPC.ViewBuildingModel selectedModelInfo = NextEnabled ? ((ModelItem)SelectedModelItem).BuildingModel : null;
            ViewSite selectedSite = SelectedSite as ViewSite;

            PluginCore.RPC.ExportSettings exportSettings = null;
            try {
               exportSettings = service.GetExportSettings(selectedSite?.ID ?? 0, ProjectUid, ProjectKey, selectedModelInfo?.ID ?? 0);
            } catch {
               AccountRestrictions = ResourceText.GetString("MSG_NO_LIST_MODEL");
            }

            ExportSettings = exportSettings;
            if(exportSettings != null) {
               AccountRestrictions = exportSettings.ModelConflictMessage;
            }
         }

         /// <summary>
         /// Appends "_MODEL_" plus the model name to FileName unless the name is the default text
         /// or empty; with hasModelName true any existing suffix is cut off first. Example:
         /// "Tower.rvt" with name "East" and false gives "Tower.rvt_MODEL_East"; renaming to "West"
         /// with true cuts back to "Tower.rvt" and gives "Tower.rvt_MODEL_West".
         /// </summary>
         internal static void ApplyModelName(ModelItem bi, bool hasModelName) {
            string modelIdentifier = "_MODEL_";

            if(bi.FileName.Contains(modelIdentifier) && hasModelName) {
               bi.FileName = bi.FileName.Substring(0, bi.FileName.IndexOf(modelIdentifier));
            }

            if(bi.ModelName != "<Standard Model>" && bi.ModelName != String.Empty) {
               bi.FileName = bi.FileName + modelIdentifier + bi.ModelName;
            }
         }

         /// <summary>
         /// Runs on a pool thread without a Dispatcher and returns early, leaving models disabled,
         /// when a status entry is selected or the site restrictions cannot be read. It converts
         /// each model into a ModelItem, adds a notice and possibly a placeholder, chooses a
         /// default selection, publishes the list, and then cascades into LoadExportSettings.
         /// </summary>
         internal void LoadBuildingModels(object state) {
            List<PluginCore.RPC.ViewBuildingModel> buildingModels = null;

            if(!(SelectedBuilding is ViewBuilding)) {
               return;
            }

            ViewBuilding selectedBuilding = (ViewBuilding)SelectedBuilding;
            var service = Options.ProxyService();

            try {
               // A failed request leaves null, which later lists only the error entry.
               buildingModels = service.GetViewBuildingModels(selectedBuilding.BuildingID);
            } catch {
               buildingModels = null;
            }

            // A failure here leaves the model list empty and disabled.
            try {
               Options.MinLevel = service.GetSiteRestrictions(selectedBuilding.BuildingID, null).LevelsAllowed;
            } catch {
               return;
            }


            {
               List<object> selectableBuildingModels = new List<object>();

               object selectedModelItem = null;
               if(buildingModels == null) {
                  // Show message if error occurred or if no buildings found
                  selectableBuildingModels.Add(new NoticeItem<string>(ResourceText.GetString("MSG_ERR_SITE_CONNECTION")));
               } else {
                  List<ModelItem> convertedModels = new List<ModelItem>();
                  foreach(PluginCore.RPC.ViewBuildingModel viewBuildingModel in buildingModels) {
                     ModelItem bi = new ModelItem();
                     bi.BuildingModel = viewBuildingModel;
                     bi.FileName = viewBuildingModel.MainUpload != null ? viewBuildingModel.MainUpload.FileName : null;
                     bi.ModelName = viewBuildingModel.Name;
                     bi.HasSurroundings = viewBuildingModel.Surroundings;

                     // Models without a file name get a fixed text, and the first of them becomes
                     // the default selection.
                     if(bi.FileName == string.Empty || bi.FileName == null) {
                        bi.FileName = ResourceText.GetString("TXT_ILLEGAL_FIELDS");
                        if(selectedModelItem == null) {
                           selectedModelItem = bi;
                        }
                     }

                     // With false no suffix is stripped; the model name is only appended.
                     ApplyModelName(bi, false);

                     convertedModels.Add(bi);
                  }

                  if(convertedModels.Count > 0) {
                     selectableBuildingModels.Add(new NoticeItem<string>(ResourceText.GetString("MSG_SELECT_MODEL")));
                  }

                  // The comparison uses file names after the suffix was appended, so a model with
                  // a custom name never equals ProjectKey; e.g. "Tower.rvt_MODEL_East" does not
                  // match "Tower.rvt" and the placeholder is added.
                  if(!convertedModels.Any(c => c.FileName == ProjectKey)) {
                     selectableBuildingModels.Add(new ModelItem() {
                        FileName = ResourceText.GetString("TXT_NO_AUTODESK_REVIT_MODELS"),
                        ModelName = null,
                        HasSurroundings = false,
                        BuildingModel = null
                     });
                  }

                  selectableBuildingModels.AddRange(convertedModels);

               }

               // The list is never empty here: a failed request adds the error entry, and an empty
               // model list always gets the placeholder.
               if(selectedModelItem == null) {
                  selectedModelItem = selectableBuildingModels[0];
               }
               // A stored model ID overrides both the nameless-model default and index 0.
               if(ExportSettings != null && ExportSettings.SelectedModelID != 0) {
                  foreach(object o in selectableBuildingModels) {
                     if(o is ModelItem) {
                        PluginCore.RPC.ViewBuildingModel selectedModel = (o as ModelItem).BuildingModel;
                        if(selectedModel != null && selectedModel.ID == ExportSettings.SelectedModelID) {
                           selectedModelItem = o;
                           break;
                        }
                     }
                  }
               }


               // The selection is assigned before the list is replaced.
               SelectedModelItem = selectedModelItem;
               BuildingModels = selectableBuildingModels;
            }



            BuildingModelsEnabled = true;

            // Cascade to the export settings of the selected model
            LoadExportSettings(null);
         }


         /// <summary>
         /// Runs on the context captured by asyncOperation and passes null for both sender and
         /// args.
         /// </summary>
         private void SignalNextEnabled(object state) {
            if(loadedHandlers != null) {
               loadedHandlers(null, null);
            }
         }
      }
   }
}
