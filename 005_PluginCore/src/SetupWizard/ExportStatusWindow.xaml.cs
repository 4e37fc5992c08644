/*
 * Shows the progress of model exports and polls the server for processing status. The constructor
 * creates one ExportModelItem per ReportRequest, each starting in the processing state, and starts
 * a five-second DispatcherTimer. On each tick, the item at the view model's ModelIndex is checked.
 * Once its request is complete, the building status is fetched and shown as text until the preview
 * is treated as ready or an error occurs. The ExportViewModel is the window's DataContext.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using PluginCore.RPC;

namespace SetupWizard
{
    public sealed partial class ExportProgressWindow : Window
    {
        private string baseUrl;
        private int buildingId;
        private int siteRightsId;
        private BuildSession session;
        /// <summary>
        /// A DispatcherTimer raises Tick on the UI thread, so the handler can update bound
        /// view-model items directly.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        private List<ReportRequest> modelExports;

        public ExportProgressWindow(List<ReportRequest> modelExports, string baseUrl, int buildingID, BuildSession session)
        {
            this.modelExports = modelExports;
            // The view model and logo are in place before InitializeComponent, so the XAML
            // bindings find them when the window loads.
            this.SetViewModel(new ExportViewModel());
            this.GetViewModel().CalbedexLogo = EmbeddedResourceLoader.LoadEmbeddedImage(Assembly.GetExecutingAssembly(), "AlroVan.Resources.Icons.sce-logo.png");
            this.InitializeComponent();
            this.GetViewModel().ExportModels = new ObservableCollection<ExportViewModel.ExportModelItem>();
            // Sample status rows are filled in only inside the designer, never at run time.
            if (DesignerProperties.GetIsInDesignMode(this))
                this.List = new List<ItemViewModel>()
                {
                    new ItemViewModel() { IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(
                        Assembly.GetExecutingAssembly(), "AlroVan.Resources.Icons.ok.png"),
                        Status = "Exporting Uniclass codes"
                    },
                    new ItemViewModel() { IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(
                        Assembly.GetExecutingAssembly(), "AlroVan.Resources.Icons.ok.png"),
                        Status = "Exporting Uniclass codes", ShowDetail = true},
                    new ItemViewModel() { IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(
                        Assembly.GetExecutingAssembly(), "AlroVan.Resources.Icons.arrow.png"),
                        Status = "Exporting Documents"},
                    new ItemViewModel() { IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(
                        Assembly.GetExecutingAssembly(), "AlroVan.Resources.Icons.arrow.png"),
                        Status = "Waiting on required data",},
                    new ItemViewModel() { IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(
                        Assembly.GetExecutingAssembly(), "AlroVan.Resources.Icons.arrow.png"),
                        Status = "Waiting on files to process",},
                };
            foreach (var model in modelExports)
            {
                this.GetViewModel().ExportModels.Add(new ExportViewModel.ExportModelItem()
                {
                    Success = false,
                    PreviewReady = false,
                    Processing = true,
                    ProcessingText = string.Empty,
                    Request = model
                });
            }
            this.session = session;
            this.baseUrl = baseUrl;
            this.buildingId = buildingID;
            // Polls every five seconds. The timer is started here and keeps running while the
            // window exists.
            this.timer.Interval = new TimeSpan(0, 0, 5);
            this.timer.Tick += this.OnTimerTick;
            this.timer.Start();
        }

        public ExportViewModel GetViewModel()
        {
            return (ExportViewModel)this.DataContext;
        }

        public void SetViewModel(ExportViewModel viewModel)
        {
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Set-only: it replaces Statuses with a new collection built from the given list.
        /// </summary>
        public List<ItemViewModel> List
        {
            set
            {
                this.GetViewModel().Statuses = new ObservableCollection<ItemViewModel>(value);
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // A null or empty request list makes each tick do nothing.
            if (this.modelExports != null && this.modelExports.Count > 0)
            {
                // Only the item at ModelIndex is polled. ModelIndex must be a valid index into
                // ExportModels or the lookup throws.
                int num = this.GetViewModel().ModelIndex;
                ExportViewModel.ExportModelItem exportModel = this.GetViewModel().ExportModels[num];
                // Success is reset on every tick from the request's current outcome.
                this.GetViewModel().ExportModels[num].Success = (exportModel.Request.Kind == ExportOutcome.Complete);
                exportModel.Processing = false;
                if (exportModel.Request.Kind == ExportOutcome.Complete)
                {
                    if (!exportModel.PreviewReady)
                    {
                        // Processing stays true only while a status request is still needed for
                        // this model.
                        exportModel.Processing = true;
                        try
                        {
                            // A fresh access token for the current project source is fetched on
                            // every poll.
                            SiteSource source = SiteIndex.ProjectTable.GetCurrent();
                            var buildingData =
                                new RevitExportService(this.baseUrl, source.GetAccessToken())
                                    .GetBuildingStatus(this.buildingId);
                            this.siteRightsId = buildingData.SiteRightsID;
                            switch (buildingData.Status)
                            {
                                case BuildingStatusEnum.ProcessingModels:
                                    exportModel.ProcessingText = "Processing";
                                    break;
                                case BuildingStatusEnum.ProcessingPreview:
                                    exportModel.ProcessingText = "Creating a Preview";
                                    break;
                                case BuildingStatusEnum.ProcessingFull:
                                    exportModel.ProcessingText = "Creating a Viewer";
                                    break;
                                case BuildingStatusEnum.Failed:
                                    exportModel.ProcessingText = "Errors in processing: " +
                                                                 buildingData.StatusDetail;
                                    break;
                                default:
                                    exportModel.ProcessingText = string.Empty;
                                    break;
                            }
                            // Any status other than ProcessingModels or ProcessingPreview ends
                            // polling for this model. For example, ProcessingFull still shows
                            // "Creating a Viewer", but PreviewReady becomes true and later ticks
                            // skip the request.
                            if (buildingData.Status != BuildingStatusEnum.ProcessingModels &&
                                buildingData.Status != BuildingStatusEnum.ProcessingPreview)
                            {
                                exportModel.Processing = false;
                                exportModel.PreviewReady = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed status request stops further polling for this model, and
                            // the error is shown in place of the spinner.
                            exportModel.Processing = false;
                            exportModel.ProcessingText = "There was an error checking the status of the model, " + ex.Message;
                            exportModel.PreviewReady = true;
                        }
                    }
                }
            }
        }
    }
}
