/*
 * Shows a build job's progress as a list of stage rows. Once the job's preview is accepted, it
 * polls a preview service every five seconds for the building's processing state. ApplyJob stores
 * the job and rebuilds the rows through buildStatus, which combines getStatusText, getDetail,
 * getIconPath and getShowDetail. The timer does nothing until ApplyJob has supplied a job. Each
 * poll writes Success, Processing, ProcessingText and PreviewReady on the PreviewViewModel held as
 * DataContext, and once PreviewReady is set no further service calls are made. The OK handler
 * opens an address built from the session, the building id and the site id taken from the last
 * status reply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace App.Converters
{
    /// <summary>
    /// Interaction logic for BuildProgressWindow.xaml
    /// </summary>
    public sealed partial class BuildProgressWindow : Window
    {
        string cancelReason;
        /// <summary>
        /// Filled from each status reply's SiteRightsID. It stays 0 until one succeeds, and
        /// okHandler puts it into the address.
        /// </summary>
        int siteId;
        /// <summary>
        /// Holds the constructor's siteId argument; it is sent to the status call and put into the
        /// address.
        /// </summary>
        int buildingId;
        UserSession2 siteDetails;
        /// <summary>
        /// Null until ApplyJob runs; while it is null, each timer tick returns at once.
        /// </summary>
        BuildJob previewDetails;

        /// <summary>
        /// A DispatcherTimer ticks on the window's dispatcher thread, so the tick handler can write
        /// view-model properties bound to the UI directly.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();
        public BuildProgressWindow(string cancelReason, int siteId, UserSession2 siteDetails)
        {
            InitializeComponent();

            // Must come first, because every later GetViewModel call casts DataContext and reads
            // this object.
            SetViewModel(new PreviewViewModel());

            GetViewModel().CalbedexLogo = ResourceLoader.htg(Assembly.GetExecutingAssembly(), "daluxlogo-small.png");

            // Sample rows only for the XAML designer; at run time the rows come from ApplyJob.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                List = new List<StatusItem>() {
                    new StatusItem() { IconPath = ResourceLoader.htg(Assembly.GetExecutingAssembly(), "good.png"), Status = "Models uploaded to BIM360" },
                    new StatusItem() { IconPath = ResourceLoader.htg(Assembly.GetExecutingAssembly(), "good.png"), Status = "Models uploaded to BIM360", ShowDetail = true },
                    new StatusItem() { IconPath = ResourceLoader.htg(Assembly.GetExecutingAssembly(), "neutral.png"), Status = "Generating preview model" },
                    new StatusItem() { IconPath = ResourceLoader.htg(Assembly.GetExecutingAssembly(), "neutral.png"), Status = "Processing preview" },
                    new StatusItem() { IconPath = ResourceLoader.htg(Assembly.GetExecutingAssembly(), "neutral.png"), Status = "Generating full models" },
                };
            }

            this.siteDetails = siteDetails;
            this.cancelReason = cancelReason;

            // The siteId argument is stored as buildingId; the siteId field is filled only from a
            // status reply.
            this.buildingId = siteId;

            GetViewModel().Success = false;

            // Five seconds, so the first tick arrives five seconds after Start.
            timer.Interval = new TimeSpan(0, 0, 5);
            timer.Tick += (app, dgn) => {
                if (previewDetails == null) return;

                // Success is recomputed on every tick from kzp, even after polling has ended.
                GetViewModel().Success = previewDetails.kzp == BuildState.PreviewedAndAccepted;
                GetViewModel().Processing = false;

                // The service is asked only after acceptance and only until PreviewReady is set.
                // Processing is set back to true for the span of the call.
                if(previewDetails.kzp == BuildState.PreviewedAndAccepted && !GetViewModel().PreviewReady)
                {
                    GetViewModel().Processing = true;

                    try
                    {
                        // The constructor's cancelReason string is passed to PreviewClient as its
                        // first argument.
                        var connection = cancelReason;
                        var request = JobRegistry.jlh.jak();
                        PreviewClient service = new PreviewClient(connection, request.lyh());
                        PluginCore.RPC.BuildingStatus status = service.czd(this.buildingId);
                        this.siteId = status.SiteRightsID;
                        // Statuses not listed here fall to default and clear the text.
                        switch (status.Status)
                        {
                            default:
                                this.GetViewModel().ProcessingText = "";
                                break;
                            case PluginCore.RPC.BuildingStatusEnum.ProcessingModels:
                                this.GetViewModel().ProcessingText = "Processing models";
                                break;
                            case PluginCore.RPC.BuildingStatusEnum.ProcessingPreview:
                                this.GetViewModel().ProcessingText = "Processing preview";
                                break;
                            case PluginCore.RPC.BuildingStatusEnum.ProcessingFull:
                                this.GetViewModel().ProcessingText = "Processing full models";
                            break;
                            case PluginCore.RPC.BuildingStatusEnum.Failed:
                                this.GetViewModel().ProcessingText = "Processing failed. " + status.StatusDetail;
                                break;
                        }

                        // Any status other than the two early processing states ends polling. For
                        // example, ProcessingFull or Failed sets PreviewReady, while
                        // ProcessingPreview leaves it false so the next tick asks again.
                        if(status.Status != PluginCore.RPC.BuildingStatusEnum.ProcessingModels && status.Status != PluginCore.RPC.BuildingStatusEnum.ProcessingPreview)
                        {
                            this.GetViewModel().Processing = false;
                            this.GetViewModel().PreviewReady = true;
                        }
                    }
                    catch(Exception e)
                    {
                        // A failed call also sets PreviewReady, so no further calls are made. The
                        // exception is not shown, ProcessingText keeps its earlier value, and
                        // Processing stays true until the next tick clears it.
                        GetViewModel().PreviewReady = true;
                    }
                }
            };

            // Stops the ticks once the window is closed.
            Closed += (s, e) => timer.Stop();
            timer.Start();

            // Applied right after Start but long before the first tick, so the window opens
            // showing processing with empty text.
            GetViewModel().PreviewReady = false;
            GetViewModel().Processing = true;
            GetViewModel().ProcessingText = "";
        }

        public bool NextEnabled
        {
            get
            {
                // Always false, whatever the job state.
                return false;
            }
        }

        public PreviewViewModel GetViewModel()
        {
            return (PreviewViewModel)DataContext;
        }

        public void SetViewModel(PreviewViewModel viewmodel)
        {
            DataContext = viewmodel;
        }
        
        /// <summary>
        /// Write-only; each set replaces Statuses with a new collection rather than editing the old
        /// one.
        /// </summary>
        public List<StatusItem> List
        {
            set
            {
                GetViewModel().Statuses = new System.Collections.ObjectModel.ObservableCollection<StatusItem>(value);
            }
        }

        /// <summary>
        /// May be called again with a newer job. Each call replaces the job the timer reads and
        /// rebuilds every row from kzq in order.
        /// </summary>
        internal void ApplyJob(BuildJob previewStatus)
        {
            this.previewDetails = previewStatus;

            List<StatusItem> newList = new List<StatusItem>();

            foreach(var status in previewStatus.kzq)
            {
                newList.Add(buildStatus(status, previewStatus));
            }

            List = newList;
        }

        private StatusItem buildStatus(ExportStage i, BuildJob previewDetails)
        {
            return new StatusItem()
            {
                IconPath = getIconPath(i, previewDetails),
                Status = getStatusText(i, previewDetails),
                ShowDetail = getShowDetail(i, previewDetails),
                Detail = getDetail(i, previewDetails)
            };
        }

        /// <summary>
        /// A stage that is not the last entry of kzq, or any stage once the job is accepted, gets a
        /// fixed detail. That detail is empty except for EXPORTROOMS with a non-empty kzs. The last
        /// entry of a job not yet accepted gets kzr instead. For example, with kzs "x", EXPORTROOMS
        /// as the last entry shows kzr, but once another stage follows it shows "Imported x".
        /// </summary>
        static string getDetail(ExportStage i, BuildJob previewDetails)
        {
            if(previewDetails.kzp == BuildState.PreviewedAndAccepted || previewDetails.kzq == null || previewDetails.kzq.LastOrDefault() != i)
            {
                switch(i)
                {
                    case ExportStage.PROPERTIES: return "";
                    case ExportStage.EXPORTVIEWS: return "";
                    case ExportStage.EXPORTROOMS:
                        if (previewDetails.kzs != "")
                        {
                            return "Imported " + previewDetails.kzs;
                        }

                        return "";

                    case ExportStage.EXPORT3D: return "";
                    case ExportStage.VALIDATION_COMPLEXITY: return "";
                    case ExportStage.UPLOADING: return "";
                    case ExportStage.PACKAGING: return "";
                    case ExportStage.BOXUPLOADING: return "";
                    default: return "";
                }
            }

            return previewDetails.kzr;
        }

        /// <summary>
        /// Stages not listed fall to a text naming the enum value.
        /// </summary>
        string getStatusText(ExportStage i, BuildJob previewDetails)
        {
            switch(i)
            {
                case ExportStage.PROPERTIES:
                    return "Reading elements and their properties";
                case ExportStage.EXPORTVIEWS:
                    return "Exporting model views to BIM360";
                case ExportStage.EXPORTSHEETS:
                    return "Exporting model sheets to BIM360";
                case ExportStage.EXPORTROOMS:
                    return "Exporting model rooms";
                case ExportStage.EXPORT3D:
                    return "Uploading 3D views to BIM360";
                case ExportStage.VALIDATION_COMPLEXITY:
                    return "Validating complexity";
                case ExportStage.UPLOADING:
                    return "Uploading models to BIM360";
                case ExportStage.BOXUPLOADING:
                    return "Uploading models to Daluxflow";
                case ExportStage.PACKAGING:
                    return "Preparing simulation packages";
                case ExportStage.VALIDATING:
                    return "Determining successful export";
                case ExportStage.COMPLETE:
                    return "Export complete";
                default:
                    return "Unknown step: " + i.ToString();
            }
        }

        /// <summary>
        /// Checks run in order. A stage with no detail that is earlier in kzq, or in an accepted
        /// job, gets good. The last entry of kzq gets neutral even when it has a detail. A
        /// remaining stage with a detail gets bad, and anything else gets waiting. For example, an
        /// unaccepted job with kzq = [EXPORTROOMS, EXPORT3D] and a non-empty kzs marks EXPORTROOMS
        /// bad and EXPORT3D neutral.
        /// </summary>
        static System.Windows.Media.ImageSource getIconPath(ExportStage i, BuildJob previewDetails)
        {
            bool hasDetail = getDetail(i, previewDetails) != string.Empty;
            // Read as accepted OR (in kzq AND not last), since && binds tighter than ||.
            bool isPreviousStep = previewDetails.kzp == BuildState.PreviewedAndAccepted || 
                previewDetails.kzq.Contains(i) && previewDetails.kzq.LastOrDefault() != i;

            if (!hasDetail && isPreviousStep)
                return ResourceLoader.htg(Assembly.GetExecutingAssembly(), "good.png");

            if (previewDetails.kzq != null && previewDetails.kzq.LastOrDefault() == i)
                return ResourceLoader.htg(Assembly.GetExecutingAssembly(), "neutral.png");

            if (hasDetail)
                return ResourceLoader.htg(Assembly.GetExecutingAssembly(), "bad.png");

            return ResourceLoader.htg(Assembly.GetExecutingAssembly(), "waiting.png");
        }

        /// <summary>
        /// True exactly when getDetail is non-empty, the same test getIconPath uses for hasDetail.
        /// </summary>
        static bool getShowDetail(ExportStage i, BuildJob previewDetails)
        {
            var detail = getDetail(i, previewDetails);
            return detail != string.Empty;
        }

        /// <summary>
        /// Only hyperlinks react. The link's Tag string becomes the help dialog's text before the
        /// dialog is handed to DialogService.khv().kic.
        /// </summary>
        private void urlClickHandler(object sender, RoutedEventArgs e)
        {
            Hyperlink l = sender as Hyperlink;
            if (l == null) return;
            var verifyPostMessageWindow = new HelpDialog();
            verifyPostMessageWindow.Text = l.Tag as string;
            verifyPostMessageWindow.nnp(true);
            DialogService.khv().kic(verifyPostMessageWindow, null, null);
        }

        private void okHandler(object sender, RoutedEventArgs e)
        {
            // The composed string goes to Process.Start. siteId is 0 unless a status reply has
            // arrived.
            Process.Start(siteDetails.jak().lyn() + ResourceStrings.hxd(1302380968) + buildingId.ToString() + ResourceStrings.hxd(1302380991) + siteId.ToString());
        }

        private void closeDialogHandler(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
