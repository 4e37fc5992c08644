/*
 * Shows the progress of a model export and its server-side build in a WPF window bound to an
 * UploadViewModel. The caller builds the window with a job number, a job id and a build session,
 * then passes the export report to ShowBuildResult. That method turns each reported BuildStep into
 * a row with an icon, a label and optional detail text. A five-second DispatcherTimer does nothing
 * until the report arrives; after a successful export it polls the server for the building status
 * until the preview is ready or a poll fails. The site rights id that polling returns is combined
 * with the job id when Continue opens the project page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Linq;
using System.Diagnostics;
using System.Windows.Threading;
using PluginCore;
using PluginCore.RPC;


namespace SetupWizard
{
    public sealed partial class BuildProgressWindow : Window
    {
        // last known revit job number
        string RVTJobNumberKnown = null;
        // last known revit job id
        int RVTJobIDKnown = 0;
        // last known site rights id reported by the server
        int SiteRightsIDKnown = 0;
        // last known reference to the build session
        BuildSession CoreRef = null;
        // last known result from a core method
        ReportRequest uploadResult = null;

        /// <summary>
        /// Ticks on the UI dispatcher, so Timer_Tick can touch the view model directly; it keeps
        /// ticking after polling ends and stops only when the window closes.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();

        public BuildProgressWindow(string JobNumber, int JobID, BuildSession c)
        {
            InitializeComponent();
            // GetViewModel reads DataContext, so the view model must be assigned here before any
            // later line in the constructor uses it, or those calls would dereference null.
            SetViewModel(new UploadViewModel());
            GetViewModel().CalbedexLogo =
              EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), "CalbedexTM.png");

            // Only in the XAML designer, fills the list with sample rows so the layout can be
            // previewed; the setup after this block runs in both cases.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                List<ItemViewModel> R = new List<ItemViewModel>();
                R.Add(new ItemViewModel
                {
                    IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), @"checkoutline_12.png"),
                    Status = "Sample step 1"
                });
                R.Add(new ItemViewModel
                {
                    IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), @"checkoutline_12.png"),
                    Status = "Sample step 1",
                    ShowDetail = true
                });
                R.Add(new ItemViewModel
                {
                    IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), @"youarehere_12.png"),
                    Status = "Sample step 2"
                });
                R.Add(new ItemViewModel
                {
                    IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), @"youarehere_12.png"),
                    Status = "Sample step 3"
                });
                R.Add(new ItemViewModel
                {
                    IconPath = EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), @"youarehere_12.png"),
                    Status = "Sample step 4"
                });
                List = R;
            }
            CoreRef = c;
            RVTJobNumberKnown = JobNumber;
            RVTJobIDKnown = JobID;
            GetViewModel().Success = false;
            // timer to enable polling the build status on the server
            timer.Interval = new TimeSpan(0, 0, 5);
            timer.Tick += Timer_Tick;
            // Stops the timer when the window closes, so no status poll runs for a window that is
            // gone.
            Closed += (s, e) => timer.Stop();
            timer.Start();
            GetViewModel().PreviewReady = false;
            GetViewModel().Processing = true;
            GetViewModel().ProcessingText = string.Empty;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Until ShowBuildResult has stored the report there is nothing to reflect, so each
            // tick is a no-op.
            if (uploadResult == null)
            {
                return;
            }
            GetViewModel().Success = uploadResult.Kind == ExportOutcome.Success;
            GetViewModel().Processing = false;
            // A failed export never starts polling, and once PreviewReady is set every later tick
            // ends here. The server is therefore polled only while the export succeeded and the
            // preview is still pending, and Processing stays cleared afterwards.
            if (uploadResult.Kind != ExportOutcome.Success || GetViewModel().PreviewReady)
            {
                return;
            }
            // Marks the window busy for the request; the call runs synchronously on the dispatcher
            // thread, so the window does not respond until it returns.
            GetViewModel().Processing = true;
            try
            {
                string jobNumber = RVTJobNumberKnown;
                ExportConfig config = ExportJob.ProjectTable.GetConfig();
                KeywordGuard service = new KeywordGuard(jobNumber, config.GetServiceAddress());
                BuildingStatus status = service.GetBuildingStatus(RVTJobIDKnown);
                // Kept for Continue; it stays 0 until a poll succeeds.
                SiteRightsIDKnown = status.SiteRightsID;
                switch (status.Status)
                {
                    case BuildingStatusEnum.ProcessingModels:
                        GetViewModel().ProcessingText = "Processing models...";
                        break;
                    case BuildingStatusEnum.ProcessingPreview:
                        GetViewModel().ProcessingText = "Processing preview...";
                        break;
                    case BuildingStatusEnum.ProcessingFull:
                        GetViewModel().ProcessingText = "Processing full model...";
                        break;
                    case BuildingStatusEnum.Failed:
                        GetViewModel().ProcessingText = "Failed: " + status.StatusDetail;
                        break;
                    default:
                        GetViewModel().ProcessingText = string.Empty;
                        break;
                }
                // Any status other than the two early phases, including ProcessingFull, Failed or
                // an unlisted value, ends polling by marking the preview ready, while the text set
                // above stays visible.
                if (status.Status != BuildingStatusEnum.ProcessingModels
                    && status.Status != BuildingStatusEnum.ProcessingPreview)
                {
                    GetViewModel().Processing = false;
                    GetViewModel().PreviewReady = true;
                }
            }
            catch (Exception)
            {
                // A failed poll also ends polling; Processing remains set until the next tick
                // clears it.
                GetViewModel().PreviewReady = true;
            }
        }

        /// <summary>
        /// Always false; this window never offers a next step.
        /// </summary>
        public bool NextEnabled
        {
            get { return false; }
        }

        public UploadViewModel GetViewModel()
        {
            return DataContext as UploadViewModel;
        }

        public void SetViewModel(UploadViewModel a)
        {
            DataContext = a;
        }

        /// <summary>
        /// Write-only; each assignment builds a new ObservableCollection, so the bound list is
        /// replaced as a whole rather than edited in place.
        /// </summary>
        public List<ItemViewModel> List
        {
            set
            {
                GetViewModel().Statuses = new System.Collections.ObjectModel.ObservableCollection<ItemViewModel>(value);
            }
        }

        /// <summary>
        /// The set method sets the information on this page.
        /// </summary>
        /// <param name="a">The upload result object returned from the core class.</param>
        internal void ShowBuildResult(ReportRequest a)
        {
            // Stored first so the next timer tick sees the report and can show the outcome or
            // begin polling.
            uploadResult = a;
            List<ItemViewModel> temp = new List<ItemViewModel>();
            // One row per reported entry, in report order.
            foreach (BuildStep S in a.Entries)
            {
                temp.Add(getStatus(S, a));
            }
            List = temp;
        }

        /// <summary>
        /// This method gets information and formats or gathers relevant specifics per status.   
        /// </summary>
        /// <param name="a">Enumerated status.</param>
        /// <param name="Result">Entire result.</param>
        private ItemViewModel getStatus(BuildStep a, ReportRequest Result)
        {
            return new ItemViewModel
            {
                IconPath = getStatusIcon(a, Result),
                Status = getStatusText(a, Result),
                ShowDetail = ShowDetail(a, Result),
                Detail = getDetail(a, Result)
            };
        }

     
        /// <summary>
        /// The detail text drives both ShowDetail and the icon choice, and an empty string means no
        /// detail. If the export did not succeed, the last reported step is treated as the one that
        /// failed and gets the report's Name. Otherwise only EXPORTROOMS can carry detail: its
        /// Description, prefixed with a comma.
        /// </summary>
        private static string getDetail(BuildStep a, ReportRequest Result)
        {
            if (Result.Kind != ExportOutcome.Success
                && Result.Entries != null && Result.Entries.LastOrDefault() == a)
            {
                return Result.Name;
            }
            switch (a)
            {
                case BuildStep.PROPERTIES:
                    return string.Empty;
                case BuildStep.EXPORTVIEWS:
                    return string.Empty;
                case BuildStep.EXPORTROOMS:
                    if (Result.Description != string.Empty)
                    {
                        return ", " + Result.Description;
                    }
                    return string.Empty;
                case BuildStep.EXPORT3D:
                    return string.Empty;
                case BuildStep.VALIDATION_COMPLEXITY:
                    return string.Empty;
                case BuildStep.UPLOADING:
                    return string.Empty;
                case BuildStep.PACKAGING:
                    return string.Empty;
                case BuildStep.BOXUPLOADING:
                    return string.Empty;
                default:
                    return string.Empty;

            }
        }
        /// <summary>
        /// EXPORTVIEWS and EXPORTSHEETS share a label, as do VALIDATION_COMPLEXITY and VALIDATING;
        /// any step not listed shows its enum name after the fallback text.
        /// </summary>
        private string getStatusText(BuildStep a, ReportRequest Result)
        {
            switch (a)
            {
                case BuildStep.PROPERTIES:
                    return "Acquiring Properties";
                case BuildStep.EXPORTVIEWS:
                    return "Exporting Sheets To Images";
                case BuildStep.EXPORTSHEETS:
                    return "Exporting Sheets To Images";
                case BuildStep.EXPORTROOMS:
                    return "Extracting Rooms And Areas";
                case BuildStep.EXPORT3D:
                    return "Extracting Model Geometry";
                case BuildStep.VALIDATION_COMPLEXITY:
                    return "Validating Model";
                case BuildStep.UPLOADING:
                    return "Transmitting Files";
                case BuildStep.BOXUPLOADING:
                    return "Saving To Server";
                case BuildStep.PACKAGING:
                    return "Transmit Model Files";
                case BuildStep.VALIDATING:
                    return "Validating Model";
                case BuildStep.COMPLETE:
                    return "Complete. Processing Preview...";
                default:
                    return "No Server Detailed Response (" + a.ToString();
            }
        }
        /// <summary>
        /// Picks the row icon from the step's detail and its position among the report's entries. A
        /// check mark marks steps without detail that are in a successful report or come before the
        /// last entry. The last entry gets the "you are here" marker, other steps with detail get
        /// the error icon, and everything else gets the placeholder.
        /// </summary>
        private static ImageSource getStatusIcon(BuildStep a, ReportRequest Result)
        {
            var hasDetails = getDetail(a, Result) != string.Empty;
            var hasPastError = Result.Kind == ExportOutcome.Success
                || (Result.Entries.Contains(a) && !(Result.Entries.LastOrDefault() == a));
            // For example, a failed report with entries PROPERTIES then EXPORT3D and Name
            // "timeout": PROPERTIES has no detail and is an earlier entry, so it gets the check
            // mark. EXPORT3D has detail and is last, so it skips this branch and gets the marker
            // below.
            if (!hasDetails && hasPastError)
            {
                return EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), @"checkoutline_12.png");
            }
            if (Result.Entries != null
                && Result.Entries.LastOrDefault() == a)
            {
                 return EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), @"youarehere_12.png");
            }
            
            // Reached only for a step that has detail but is not the last entry, such as
            // EXPORTROOMS with a Description in a successful report where another step follows it.
            if (hasDetails)
            {
                 return EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), @"erroroutline_12.png");
            }

            // Reached only for a step that is absent from a report that did not succeed.
            return EmbeddedResourceLoader.LoadEmbeddedImage(System.Reflection.Assembly.GetExecutingAssembly(), @"placeholder_12_1.png");
        }
        private static bool ShowDetail(BuildStep a, ReportRequest Result)
        {
            var ans = getDetail(a, Result) != string.Empty;
            return ans;
        }

        /// <summary>
        /// The hyperlink's Tag carries the text shown in the mail window; a click from anything
        /// that is not a Hyperlink is ignored.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            var hyperlink = sender as Hyperlink;
            if (hyperlink == null)
            {
                return;
            }
            MailToWindow newModal = new MailToWindow();
            newModal.Text = hyperlink.Tag as string;
            newModal.SetMailToVisible(true);
            DialogService.GetInstance().ShowCentered(newModal, null, null);
        }
        private void Cancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Builds the project page address from the configured web address, the job id and the
        /// polled site rights id, for example ".../service/project/42/7" for job id 42 and site
        /// rights id 7, and passes it to Process.Start. The site rights part is 0 if no poll has
        /// succeeded.
        /// </summary>
        private void Continue(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(
                CoreRef.GetConfig().GetWebAddress()
                + "/service/project/"
                + RVTJobIDKnown + "/" + SiteRightsIDKnown);
        }
    }
}
