#pragma warning disable CS1591

namespace BoxUpload
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using PluginCore.RPC;

    /// <summary>
    ///     Wizard page for choosing the site, building and model of an upload.
    /// </summary>
    public sealed partial class ExportWizardPage : UserControl, IPackageSelectorView
    {
        public ExportWizardPage()
        {
            this.InitializeComponent();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.DataContext = new ExportViewModel();
                this.ViewModel().AddExportListener(this.OnViewModelChanged);
            }
        }

        public UploadSession GetOptions()
        {
            return this.ViewModel().Options;
        }

        public UploadSession Options
        {
            set
            {
                this.ViewModel().Options = value;
            }
        }

        public string Title
        {
            get
            {
                return StringResolver.Decode(344080086);
            }
        }

        public bool SkipPage
        {
            get
            {
                return false;
            }
        }

        public event SelectionChangedHandler ExportRequested;

        public event EventHandler PageChanged;

        public bool NextEnabled
        {
            get
            {
                return this.ViewModel().NextEnabled;
            }
        }

        private void OnViewModelChanged(object a, EventArgs b)
        {
            if (this.PageChanged != null)
            {
                this.PageChanged(a, b);
            }
        }

        public void LoadSites()
        {
            this.ViewModel().Sites = new List<object>();
            this.ViewModel().SitesEnabled = false;
            ThreadPool.QueueUserWorkItem(this.ViewModel().LoadSitesAsync, this.Dispatcher);
        }

        public void PrepareExport()
        {
            if (this.ExportRequested == null)
            {
                return;
            }

            var site = ((ViewSite)this.ViewModel().SelectedSite).ID;
            var proxy = ((ViewSite)this.ViewModel().SelectedSite).ProxyUrl;
            var siteRights = ((ViewSite)this.ViewModel().SelectedSite).AdminSiteRightsID;
            var buildingId = ((ViewBuilding)this.ViewModel().SelectedBuilding).BuildingID;
            var baseId = ((ViewBuilding)this.ViewModel().SelectedBuilding).BaseID;

            var item = (ExportViewModel.ModelItem)this.ViewModel().SelectedModelItem;
            var modelID = item.Model != null ? item.Model.ID : 0;
            var modelExtId = item.Model != null && item.Model.MainUpload != null ? item.Model.MainUpload.ExternalID : null;
            if (modelExtId != null && modelExtId != this.ViewModel().ProjectUniqueId)
            {
                MessageBox.Show(StringResolver.Decode(344080077));
                return;
            }

            var remote = this.GetOptions().BuildContext();
            var context = new UniqueIdFilter();

            var def = remote.GetBuildingModelSelection(site, buildingId, modelID, this.ViewModel().ProjectUniqueId, this.ViewModel().ProjectFingerprint);
            if (def == null)
            {
                MessageBox.Show(StringResolver.Decode(344079719));
                return;
            }

            var externalId = def.BuildingModelExternalId;

            if (externalId != null && externalId.Trim() == string.Empty)
            {
                externalId = null;
            }

            string guid = externalId ?? Guid.NewGuid().ToString();
            var eid = guid;
            var containsData = false;

            // Model data
            context.UniqueIdKey = Encoding.UTF8.GetBytes(eid);

            var exportCtx = remote.GetDrawingExportSettings(buildingId, modelID);

            string geomSelectionId = null;
            if (exportCtx.BuildingModel?.MainUpload?.GeometrySelection != null)
            {
                geomSelectionId = GeometryHelper.TrimAtDelimiter(exportCtx.BuildingModel.MainUpload.GeometrySelection);
                this.GetOptions().LoadFromXml(exportCtx.BuildingModel.MainUpload.GeometrySelection);
            }

            if (exportCtx.Sheets.Any() || exportCtx.Views.Any() || (exportCtx.Rooms != null && exportCtx.Rooms.Any()))
            {
                // Existing View
                if (!string.IsNullOrWhiteSpace(geomSelectionId))
                {
                    foreach (var view in RevitDocumentHelpers.Get3DViews(this.GetOptions().GetDocument()))
                    {
                        if ((RevitDocumentHelpers.HashWithSalt(view.UniqueId, context.UniqueIdKey) == geomSelectionId || view.UniqueId == geomSelectionId))
                        {
                            containsData = true;
                            break;
                        }
                    }
                }

                if (!containsData)
                {
                    if (exportCtx.Sheets.Any() || exportCtx.Views.Any())
                    {
                        var geomSelectionSheetsViews = exportCtx.Sheets.Concat(exportCtx.Views).Select(f => f.ExternalID).ToArray();

                        foreach (var view in RevitDocumentHelpers.GetViews(this.GetOptions().GetDocument(), true, true))
                        {
                            var viewExternalId = RevitDocumentHelpers.HashWithSalt(view.UniqueId, context.UniqueIdKey);
                            if (geomSelectionSheetsViews.Contains(viewExternalId) || geomSelectionSheetsViews.Contains(view.UniqueId))
                            {
                                containsData = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        context.KnownUniqueIds = exportCtx.Rooms.Select(r => r.UniqueID);
                        containsData = new Autodesk.Revit.DB.FilteredElementCollector(this.GetOptions().GetDocument()).OfClass(typeof(Autodesk.Revit.DB.SpatialElement)).Any(context.MatchesElement);
                    }
                }
            }
            else
            {
                containsData = true;
            }

            if (!containsData)
            {
                MessageBox.Show(StringResolver.Decode(344079753));
                return;
            }

            if (def.ShowMsgBox && MessageBox.Show(def.DisplayMessage, def.Title, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            this.GetOptions().SourceCount = site;
            this.GetOptions().PathTemplate = proxy;
            this.GetOptions().TargetCount = siteRights;
            this.GetOptions().ElementTotal = buildingId;
            this.GetOptions().ViewCount = baseId;
            this.GetOptions().FamilyCount = modelID;
            this.GetOptions().ModelName = externalId;
            this.GetOptions().FileName = modelExtId;
            this.GetOptions().Comment = item.ModelName;
            this.GetOptions().IsEnabled = item.Surroundings;

            if (this.GetOptions().IsEnabled)
            {
                this.GetOptions().ShouldUpload = true;
                this.GetOptions().ShouldSync = false;
                this.GetOptions().ShouldValidate = false;

                this.GetOptions().Changes = new List<UploadSession.ChangeRecord>();
                this.GetOptions().PendingChanges = new List<UploadSession.ChangeRecord>();
            }

            if (this.GetOptions().IsPublic)
            {
                if (siteRights == 1344 || siteRights == 1345)
                {
                    this.GetOptions().PathTemplate = StringResolver.Decode(344080225);
                }

                this.GetOptions().FolderName = this.GetOptions().BuildPathTemplate().GetStringValue(this.GetOptions().TargetCount);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(this.GetOptions().AuthContext.PrimaryFormat().GetTitle()))
                {
                    try
                    {
                        var client = new TypeNameBinder(this.GetOptions().ModelPath, 0, this.GetOptions().AuthContext.PrimaryFormat().GetTitle(), CADProgramEnum.Revit);
                        this.GetOptions().CadOptions = client.GetSettings(this.GetOptions().TargetCount, this.GetOptions().FamilyCount);
                    }
                    catch (Exception ex)
                    {
                        if (ex is TypeNameBinder.AuthenticationException)
                        {
                            MessageBox.Show(ex.Message);
                        }
                        if (ex is TypeNameBinder.AuthException)
                        {
                            MessageBox.Show(StringResolver.Decode(344074671));
                        }
                        else
                        {
                            MessageBox.Show(StringResolver.Decode(344079719));
                        }

                        return;
                    }
                }
            }

            this.GetOptions().DisplayName = guid;

            this.ExportRequested();
        }

        // The wizard calls Activate to commit the current page and Deactivate on the page it moves
        // to, as on the other pages.
        void IWizardPage.Activate()
        {
            PrepareExport();
        }

        void IWizardPage.Deactivate()
        {
            LoadSites();
        }

        private void OnIsVisibleChanged(object a, DependencyPropertyChangedEventArgs b)
        {
        }

        public ExportViewModel ViewModel()
        {
            return (ExportViewModel)this.DataContext;
        }

        public void SetViewModel(ExportViewModel a)
        {
            this.DataContext = a;
        }

        private void OnSiteSelectionChanged(object a, SelectionChangedEventArgs b)
        {
            this.ViewModel().Buildings = new List<object>();
            this.ViewModel().FmBuildingInfos = new List<FmBuildingInfo>();
            this.ViewModel().BuildingsEnabled = false;
            this.ViewModel().BuildingModels = new List<object>();
            this.ViewModel().BuildingModelsEnabled = false;
            this.ViewModel().NextEnabled = false;
            ThreadPool.QueueUserWorkItem(this.ViewModel().LoadBuildingsAsync, this.Dispatcher);
        }

        private void OnBuildingSelectionChanged(object a, SelectionChangedEventArgs b)
        {
            this.ViewModel().BuildingModels = new List<object>();
            this.ViewModel().BuildingModelsEnabled = false;
            this.ViewModel().NextEnabled = false;
            ThreadPool.QueueUserWorkItem(this.ViewModel().LoadBuildingModelsAsync);
        }

        private void OnFmBuildingSelectionChanged(object a, SelectionChangedEventArgs b)
        {
            if (this.ViewModel().SelectedFmBuilding != null)
            {
                if (!this.ViewModel().SelectedFmBuilding.BimBuildingBaseId.HasValue)
                {
                    var masterId = this.ViewModel().SelectedFmBuilding.MasterId;
                    this.GetOptions().BuildPathTemplate().SetIntParameter(masterId);
                    this.ViewModel().LoadBuildingsAsync(this.Dispatcher);
                    this.ViewModel().SelectedFmBuilding = this.ViewModel().FmBuildingInfos?.FirstOrDefault(c => c.MasterId == masterId);
                }

                this.ViewModel().SelectedBuilding = this.ViewModel().Buildings.Where(item => item is ViewBuilding).FirstOrDefault(this.MatchesSelectedFmBuilding);
                this.OnBuildingSelectionChanged(null, null);
            }
        }

        private void OnHelpLinkClick(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(StringResolver.Decode(344075901));
        }

        private void OnFmBuildingSearchClick(object sender, RoutedEventArgs e)
        {
            FmBuildingFilter d = new FmBuildingFilter();
            d.Page = this;

            // FM building
            d.FmBuildings = new BuildingSearchWindow(this.ViewModel().FmBuildingInfos);
            DialogService.GetInstance().ShowDialog(d.FmBuildings, null, null);

            if (d.FmBuildings.ChosenBuilding != null)
            {
                if (!d.FmBuildings.ChosenBuilding.BimBuildingBaseId.HasValue)
                {
                    this.GetOptions().BuildPathTemplate().SetIntParameter(d.FmBuildings.ChosenBuilding.MasterId);
                    this.ViewModel().LoadBuildingsAsync(this.Dispatcher);
                }

                this.ViewModel().SelectedFmBuilding = this.ViewModel().FmBuildingInfos.FirstOrDefault(d.MatchesFmBuilding);
                this.ViewModel().SelectedBuilding = this.ViewModel().Buildings.Where(a => a is ViewBuilding).FirstOrDefault(d.MatchesBuilding);
            }
        }

        private void OnModelSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ThreadPool.QueueUserWorkItem(this.ViewModel().RefreshExportSettings);
            }
        }

        private void OnModelSettingsClick(object sender, RoutedEventArgs e)
        {
            ExportViewModel.ModelItem item = null;

            var parent = (DependencyObject)this;
            while (parent != null && !(parent is Window))
            {
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }

            int? baseId = ((ViewBuilding)this.ViewModel().SelectedBuilding).BuildingID;

            item = this.ViewModel().SelectedModelItem as ExportViewModel.ModelItem;
            var hasData = false;
            ModelSettingsWindow dialog;
            if (item != null && baseId != null)
            {
                try
                {
                    hasData = this.GetOptions().BuildContext().GetDrawingExportSettings(baseId.Value, item.Model.ID).Sheets.Count > 0;
                }
                catch {}
                dialog = new ModelSettingsWindow(parent as Window, item.ModelName, item.Surroundings, hasData);
            }
            else
            {
                dialog = new ModelSettingsWindow(parent as Window, string.Empty, false, hasData);
            }

            DialogService.GetInstance().ShowDialog(dialog, null, null);

            if (item != null)
            {
                if (dialog.DialogResult == true)
                {
                    item.ModelName = dialog.ModelName;
                    item.Surroundings = dialog.Surroundings;
                    ExportViewModel.NormalizeFileName(item, true);
                }
            }
            else
            {
                this.OnBuildingSelectionChanged(this, null);
            }
        }

        private bool MatchesSelectedFmBuilding(object a)
        {
            return (a as ViewBuilding).BaseID == this.ViewModel().SelectedFmBuilding?.BimBuildingBaseId;
        }

        public class ExportViewModel : INotifyPropertyChanged
        {
            private UploadSession options;
            public string ProjectUniqueId = null;
            public string ProjectFingerprint = null;

            #region Public Fields

            public List<List<ViewSite>> SiteGroups = null;

            #endregion Public Fields

            #region Private Fields

            private List<object> sites = new List<object>();
            private object selectedSite = null;
            private List<object> buildings = new List<object>();
            private object selectedBuilding = null;
            private List<FmBuildingInfo> fmBuildingInfos = null;
            private FmBuildingInfo selectedFmBuilding = null;
            private List<object> buildingModels = new List<object>();
            private object selectedModelItem = null;

            private bool sitesEnabled = false;
            private bool buildingsEnabled = false;
            private bool buildingModelsEnabled = false;
            private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);
            private bool nextEnabled = false;
            private string accountRestrictions;
            private string message;
            private EventHandler exportListeners;
            public bool NewVersionNotified = false;

            private ExportSettings exportSettings;
            private PropertyChangedEventHandler propertyChanged;

            #endregion Private Fields

            #region Public Properties

            public ExportViewModel() {
                this.sites = new List<object>();
                this.buildings = new List<object>();
                this.buildingModels = new List<object>();
            }

            public UploadSession Options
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

            public void AddExportListener(EventHandler a)
            {
                this.exportListeners += a;
            }

            public void RemoveExportListener(EventHandler a)
            {
                this.exportListeners -= a;
            }

            public List<object> Sites
            {
                get
                {
                    return this.sites;
                }

                set
                {
                    if (this.sites == value)
                    {
                        return;
                    }

                    this.sites = value;
                    this.RaisePropertyChanged(StringResolver.Decode(344076587));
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076631));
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076621));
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076669));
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076695));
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076682));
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076735));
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076752));
                    this.RaisePropertyChanged(StringResolver.Decode(344076748));
                }
            }

            public bool IsRevitFM
            {
                get
                {
                    return this.Options.IsPublic;
                }

                set
                {
                    if (this.Options.IsPublic == value)
                    {
                        return;
                    }

                    this.Options.IsPublic = value;
                    this.RaisePropertyChanged(StringResolver.Decode(344076778));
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076314));
                }
            }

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
                    this.RaisePropertyChanged(StringResolver.Decode(344076301));
                    this.RaisePropertyChanged(StringResolver.Decode(344074885));
                    this.asyncOperation.Post(this.NotifyExportListeners, null);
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076345));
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076334));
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076359));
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076414));
                    this.RaisePropertyChanged(StringResolver.Decode(344076438));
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
                    this.RaisePropertyChanged(StringResolver.Decode(344076420));
                }
            }

            #endregion Public Properties

            #region Public Methods

            protected void RaisePropertyChanged(string a)
            {
                if (this.propertyChanged != null)
                {
                    this.propertyChanged(this, new PropertyChangedEventArgs(a));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    this.propertyChanged += value;
                }

                remove
                {
                    this.propertyChanged -= value;
                }
            }

            internal void LoadSitesAsync(object a)
            {
                ((Dispatcher)a).Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    this.ProjectUniqueId = Options.GetDocument().ProjectInformation.UniqueId.ToString();
                    this.ProjectFingerprint = ModelExporter.GetDocumentFileName(Options.GetDocument());
                }));

                var remotes = new List<ExceptionThrowingComparer>();

                foreach (var item in Options.AuthContext.Formats())
                {
                    remotes.Add(new ExceptionThrowingComparer(Options.ModelPath, item.GetCode()));
                }

                this.SiteGroups = new List<List<ViewSite>>();

                List<object> all = new List<object>();

                try
                {
                    foreach (var remote in remotes)
                    {
                        this.SiteGroups.Add(remote.GetSites());
                    }

                    foreach (var x in this.SiteGroups.SelectMany(y => y).ToList())
                    {
                        all.Add(x);
                    }
                    
                    if (all.Count > 1)
                    {
                        all.Insert(0, new ValueHolder<string>(StringResolver.Decode(344076470)));
                    }
                    else if (all.Count == 0)
                    {
                        all.Insert(0, new ValueHolder<string>(StringResolver.Decode(344076458)));
                    }
                }
                catch (Exception)
                {
                    all.Insert(0, new ValueHolder<string>(StringResolver.Decode(344076492)));
                }
                
                var select = all[0];

                var found = 0;
                var localFound = false;
                foreach (var remote in remotes)
                {
                    if (found < this.SiteGroups.Count() && !localFound)
                    {
                        ExportSettings remoteSettings = null;
                        try
                        {
                            remoteSettings = remote.GetExportSettings(0, this.ProjectUniqueId, this.ProjectFingerprint, 0);
                        }
                        catch { }
                        this.ExportSettings = remoteSettings;
                        if (remoteSettings != null && remoteSettings.SelectedSiteID != 0)
                        {
                            foreach (var local in all)
                            {
                                if (local is ViewSite)
                                {
                                    var convert = local as ViewSite;
                                    if (convert.ID == remoteSettings.SelectedSiteID && this.SiteGroups[found].Contains(convert))
                                    {
                                        select = convert;
                                        localFound = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    found++;
                }

                foreach (var site in all)
                {
                    var convertSite = site as ViewSite;
                    if (convertSite != null)
                    {
                        StringBuilder builder = new StringBuilder();
                        foreach (var apptype in convertSite.Applications.Distinct())
                        {
                            if (builder.Length > 0)
                            {
                                builder.Append(StringResolver.Decode(344078229));
                            }

                            var siteType = apptype.ToString().Replace(StringResolver.Decode(344076526), StringResolver.Decode(344080152)).Replace(StringResolver.Decode(344080142), StringResolver.Decode(344080184)).Replace(StringResolver.Decode(344080172), StringResolver.Decode(344080193));
                            builder.Append(siteType);
                        }

                        if (builder.Length > 0)
                        {
                            convertSite.Name = builder.ToString() + StringResolver.Decode(344080250) + convertSite.Name;
                        }
                    }
                }
                this.SelectedSite = select;
                this.Sites = all;

                if (this.ExportSettings != null && this.SelectedSite is ViewSite)
                {
                    this.AccountRestrictions = this.ExportSettings.ModelConflictMessage;
                }
                this.SitesEnabled = true;
            }

            internal void LoadBuildingsAsync(object a) {
                if (!(this.SelectedSite is ViewSite))
                {
                    this.AccountRestrictions = string.Empty;
                    return;
                }

                var site = (ViewSite)this.SelectedSite;

                for (var found = 0; found < this.SiteGroups.Count(); found++)
                {
                    if (this.SiteGroups[found].Contains(site))
                    {
                        this.Options.AuthContext.TrySelectFormat(found);
                        ModelExporter.Session.TrySelectFormat(found);
                        break;
                    }
                }

                if (site.Applications.Contains(ViewSiteApplicationTypeEnum.CalbedexFM))
                {
                    this.IsRevitFM = true;
                    this.Options.PathTemplate = site.ProxyUrl;
                    if (site.AdminSiteRightsID == 1344 || site.AdminSiteRightsID == 1345)
                    {
                        this.Options.PathTemplate = StringResolver.Decode(344080225);
                    }

                    this.Options.TargetCount = site.AdminSiteRightsID;
                    try
                    {
                        this.Options.FolderName = this.Options.BuildPathTemplate().GetStringValue(this.Options.TargetCount);
                    }
                    catch { }
                }
                else
                {
                    this.IsRevitFM = false;
                }

                var remote = this.Options.BuildContext();

                if (!this.Options.IsLocked)
                {
                    try
                    {
                        var context = new VersionChecker();
                        context.Owner = this;
                        context.VersionInfo = remote.GetVersionInfo(StringResolver.Decode(344073041));
                        context.Cancelled = false;

                        ((Dispatcher)a).Invoke(new System.Windows.Forms.MethodInvoker(context.Prompt));
                        if (context.Cancelled)
                        {
                            return;
                        }
                    }
                    catch
                    {
                        MessageBox.Show(StringResolver.Decode(344080315));
                        return;
                    }
                }

                ExportSettings export = null;
                try
                {
                    export = remote.GetExportSettings(site.ID, this.ProjectUniqueId, this.ProjectFingerprint, 0);
                }
                catch { }
                this.ExportSettings = export;

                if (this.ExportSettings != null)
                {
                    this.AccountRestrictions = this.ExportSettings.ModelConflictMessage;
                }

                ViewBuilding[] buildings;
                try
                {
                    buildings = remote.GetBuildings(site.ID).ToArray();
                }
                catch
                {
                    buildings = null;
                }

                var items = new List<object>();
                if (buildings == null)
                {
                    items.Add(new ValueHolder<string>(StringResolver.Decode(344076492)));
                }
                else
                {
                    if (buildings.Length > 1)
                    {
                        items.Add(new ValueHolder<string>(StringResolver.Decode(344080321)));
                    }
                    else if (buildings.Length == 0)
                    {
                        items.Add(new ValueHolder<string>(StringResolver.Decode(344080377)));
                    }

                    items.AddRange(buildings);
                }

                var selectItem = items[0];
                if (export != null && export.SelectedBuildingID != 0)
                {
                    foreach (var convert in items)
                    {
                        if (convert is ViewBuilding)
                        {
                            var item = convert as ViewBuilding;
                            if (item.BuildingID == export.SelectedBuildingID)
                            {
                                selectItem = item;
                                break;
                            }
                        }
                    }
                }
                this.SelectedBuilding = selectItem;
                this.Buildings = items;

                if (this.Options.IsPublic)
                {
                    try
                    {
                        this.FmBuildingInfos = this.Options.BuildPathTemplate().GetBuildings();
                        this.SelectedFmBuilding = this.FmBuildingInfos?.FirstOrDefault(get => get.BimBuildingBaseId.HasValue ? get.BimBuildingBaseId == (this.SelectedBuilding as ViewBuilding)?.BaseID : false);
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.GetInstance().Log(StringResolver.Decode(344079879) + ex.Message + StringResolver.Decode(344073742), ex, true, false);
                    }
                }

                this.BuildingsEnabled = true;
            }

            internal void RefreshExportSettings(object a) {
                var remote = this.Options.BuildContext();

                this.NextEnabled = this.SelectedModelItem is ModelItem;

                ViewBuildingModel model = null;
                if (this.NextEnabled)
                {
                    model = ((ModelItem)this.SelectedModelItem).Model;
                }

                var site = this.SelectedSite as ViewSite;

                ExportSettings export = null;
                try
                {
                    export = remote.GetExportSettings(site != null ? site.ID : 0, this.ProjectUniqueId, this.ProjectFingerprint, model != null ? model.ID : 0);
                }
                catch
                {
                    this.AccountRestrictions = StringResolver.Decode(344079985);
                }

                this.ExportSettings = export;
                if (export != null)
                {
                    this.AccountRestrictions = export.ModelConflictMessage;               
                }
            }

            internal static void NormalizeFileName(ModelItem item, bool bfilename)
            {
                var namesplit = StringResolver.Decode(344077228);
                if (item.FileName.Contains(namesplit) && bfilename)
                {
                    item.FileName = item.FileName.Substring(0, item.FileName.IndexOf(namesplit));
                }

                if (item.ModelName != StringResolver.Decode(344080018) && item.ModelName != string.Empty)
                {
                    item.FileName = item.FileName + namesplit + item.ModelName;
                }
            }

            internal void LoadBuildingModelsAsync(object a) {
                if (!(this.SelectedBuilding is ViewBuilding))
                {
                    return;
                }

                ViewBuilding building = (ViewBuilding)this.SelectedBuilding;

                var remote = this.Options.BuildContext();
                List<ViewBuildingModel> models = null;

                try
                {
                    models = remote.GetBuildingModels(building.BuildingID);                  
                }
                catch
                {
                    models = null;
                }

                try
                {
                    this.Options.IsActive = remote.GetSiteRestrictions(building.BuildingID, null).LevelsAllowed;
                }
                catch { }

                var items = new List<object>();

                object select = null;
                if (models == null)
                {
                    items.Add(new ValueHolder<string>(StringResolver.Decode(344076492)));
                }
                else
                {
                    var query = new List<ModelItem>();
                    foreach (var item in models)
                    {
                        ModelItem update = new ModelItem()
                        {
                            Model = item,
                            FileName = item.MainUpload != null ? item.MainUpload.FileName : null,
                            ModelName = item.Name,
                            Surroundings = item.Surroundings
                        };

                        if (update.FileName == string.Empty || update.FileName == null)
                        {
                            update.FileName = StringResolver.Decode(344080001);
                            if (select == null)
                            {
                                select = update;
                            }
                        }

                        NormalizeFileName(update, false);

                        query.Add(update);
                    }

                    if (query.Count > 0)
                    {
                        items.Add(new ValueHolder<string>(StringResolver.Decode(344080054)));
                    }

                    if (!query.Any(MatchesProjectFingerprint))
                    {
                        items.Add(new ModelItem() { FileName = StringResolver.Decode(344080039), ModelName = null, Surroundings = false, Model = null });
                    }

                    items.AddRange(query);
                }

                if (select == null)
                {
                    select = items[0];
                }

                if (this.ExportSettings != null && this.ExportSettings.SelectedModelID != 0)
                {
                    foreach (var convert in items)
                    {
                        if (convert is ModelItem)
                        {
                            var item = (convert as ModelItem).Model;
                            if (item != null && item.ID == this.ExportSettings.SelectedModelID)
                            {
                                select = convert;
                                break;
                            }
                        }
                    }
                }

                this.SelectedModelItem = select;
                this.BuildingModels = items;
                this.BuildingModelsEnabled = true;
                this.RefreshExportSettings(null);
            }

            private void NotifyExportListeners(object a)
            {
                var handler = this.exportListeners;

                if (handler != null)
                {
                    handler(null, null);
                }
            }

            private bool MatchesProjectFingerprint(ModelItem item)
            {
                return item.FileName == this.ProjectFingerprint;
            }

            #endregion Public Methods

            #region Public Classes

            internal sealed class VersionChecker
            {
                public ResponseVersionInfo VersionInfo;
                public bool Cancelled = false;
                public ExportViewModel Owner;

                internal void Prompt()
                {
                    string message = string.Empty;
                    message += !string.IsNullOrEmpty(VersionInfo.ExtraInformation) ? VersionInfo.ExtraInformation + Environment.NewLine : string.Empty;
                    if (!VersionInfo.VersionValid)
                    {
                        message += StringResolver.Decode(344076808);
                        if (MessageBox.Show(message, StringResolver.Decode(344076938), MessageBoxButton.YesNo).Equals(MessageBoxResult.Yes))
                        {
                            Process.Start(Owner.Options.AuthContext.Description());
                        }

                        this.Cancelled = true;
                    }

                    if (VersionInfo.NewVersionAvailable && !Owner.NewVersionNotified)
                    {
                        message += StringResolver.Decode(344076969);
                        MessageBoxResult rst = MessageBox.Show(message, StringResolver.Decode(344076558), MessageBoxButton.YesNo);
                        Owner.NewVersionNotified = true; // prompted...
                        if (rst.Equals(MessageBoxResult.Yes))
                        {
                            Process.Start(Owner.Options.AuthContext.Description());
                            this.Cancelled = true;
                        }
                    }
                }
            }

            public class ModelItem
            {
                private string fileName = null;
                public bool Surroundings = false;
                private string modelName;

                public ViewBuildingModel Model;

                public string FileName { get => this.fileName; set => this.fileName = value; }
                public string ModelName { get => this.modelName; set => this.modelName = value; }
            }

            #endregion Public Classes
        }

        private sealed class UniqueIdFilter
        {
            public byte[] UniqueIdKey = null;
            public IEnumerable<string> KnownUniqueIds = null;

            internal bool MatchesElement(Autodesk.Revit.DB.Element post) => KnownUniqueIds.Contains(post.UniqueId) || KnownUniqueIds.Contains(RevitDocumentHelpers.HashWithSalt(post.UniqueId, UniqueIdKey));
        }

        private sealed class FmBuildingFilter
        {
            public BuildingSearchWindow FmBuildings;
            public ExportWizardPage Page;

            internal bool MatchesFmBuilding(FmBuildingInfo a) => a.MasterId == this.FmBuildings.ChosenBuilding.MasterId;

            internal bool MatchesBuilding(object a) => (a as ViewBuilding).BaseID == this.Page.ViewModel().SelectedFmBuilding.BimBuildingBaseId;
        }
    }
}
