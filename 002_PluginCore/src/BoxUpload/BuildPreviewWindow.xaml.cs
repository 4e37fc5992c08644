/*
 * Shows an export's progress as a list of per-step status rows, and after the export reports
 * completion it polls a remote build status every five seconds until the preview is ready, then
 * lets the user open the result in a browser. ApplyBuildResult stores the latest ElementRequest
 * and rebuilds the rows. The timer tick reads that stored request, so polling does nothing until a
 * result has been applied. Each row's icon, label and detail come from separate mapping methods,
 * and the icon and detail visibility are both derived from the error-detail text. A second window
 * shows an error text that can be copied or mailed together with the primary log, backed by a
 * small change-notifying model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using PluginCore.RPC;

namespace BoxUpload
{
    /// <summary>
    /// Interaction logic for ExportProgressWindow.xaml
    /// </summary>
    public sealed partial class ExportProgressWindow : Window
    {
        private string path_;
        private int siteid_;
        /// <summary>
        /// Taken from the polled build status and used in the browser link. It stays 0 until a poll
        /// succeeds.
        /// </summary>
        private int siterightsid_;
        private FormatProfile profile_;
        /// <summary>
        /// Latest build result from ApplyBuildResult. While it is null, every timer tick does
        /// nothing.
        /// </summary>
        private ElementRequest exportsteps_;

        /// <summary>
        /// A DispatcherTimer raises Tick on the UI thread, so the handler can update the view model
        /// directly.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        public ExportProgressWindow(string _path,int _siteid,FormatProfile _profile)
        {
            InitializeComponent();
            // This must come first: GetViewModel casts DataContext, so every later GetViewModel
            // call in the constructor depends on it.
            SetViewModel(new AnalysisViewModel());
            GetViewModel().CalbedexLogo = EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(),"PluginCore.Resources.2019_daluxbim_logo_white.png");
            // The sample rows are created only inside the designer, so the layout has content when
            // no export is running.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                List = new List<ItemViewModel>
                {
                    new ItemViewModel{IconPath = EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(),"PluginCore.Resources.icons8_completed_16px_1.png"),Status = "Saving: Rooms"},
                    new ItemViewModel{IconPath = EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(),"PluginCore.Resources.icons8_completed_16px_1.png"),Status = "Saving: Rooms",ShowDetail = true},
                    new ItemViewModel{IconPath = EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(),"PluginCore.Resources.icons8_test_tube_16px_1.png"),Status = "Validating Complexity"},
                    new ItemViewModel{IconPath = EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(),"PluginCore.Resources.icons8_test_tube_16px_1.png"),Status = "Uploading"},
                    new ItemViewModel{IconPath = EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(),"PluginCore.Resources.icons8_test_tube_16px_1.png"),Status = "Packaging"},
                };
            }

            profile_ = _profile;
            path_ = _path;
            siteid_ = _siteid;
            GetViewModel().Success = false;
            // The server is polled every 5 seconds; the timer is started here and is stopped
            // when the window closes.
            dispatcherTimer.Interval = new TimeSpan(0,0,5);
            dispatcherTimer.Tick += DispatcherTimer_Tick;
            // Unsubscribing as well as stopping means a closed window holds no tick handler.
            Closed += (s, e) => { dispatcherTimer.Stop(); dispatcherTimer.Tick -= DispatcherTimer_Tick; };
            dispatcherTimer.Start();
            GetViewModel().PreviewReady = false;

            // Processing starts as true with empty text, so the window shows a busy state until
            // the first tick that finds a result.
            GetViewModel().Processing = true;
            GetViewModel().ProcessingText = "";
        }

        /// <summary>
        /// Each tick with a result copies the outcome into Success and clears Processing. The
        /// server is queried only while the export is Completed and PreviewReady is still false.
        /// Once PreviewReady turns true, later ticks only refresh Success and Processing.
        /// </summary>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (exportsteps_ != null)
            {
                GetViewModel().Success = exportsteps_.Kind == ExportOutcome.Completed;
                GetViewModel().Processing = false;
                if (exportsteps_.Kind == ExportOutcome.Completed && GetViewModel().PreviewReady == false)
                {
                    // Processing is set to true again so the busy state stays visible while the
                    // preview is still being built.
                    GetViewModel().Processing = true;
                    try
                    {
                        // A new client is built on each poll from the path and the session's
                        // primary format code.
                        var apitoken = new ExceptionThrowingComparer(path_, ModelExporter.Session.PrimaryFormat().GetCode());
                        BuildingStatus status = apitoken.GetBuildingStatus(siteid_);
                        // This is recorded before the switch, so the browser link gets the rights
                        // id even when the status is Failed.
                        siterightsid_ = status.SiteRightsID;
                        switch (status.Status)
                        {
                            case BuildingStatusEnum.ProcessingModels:
                                GetViewModel().ProcessingText = "Building 3D Viewer from models!";
                                break;
                            case BuildingStatusEnum.ProcessingPreview:
                                GetViewModel().ProcessingText = "Building Preview from models!";
                                break;
                            case BuildingStatusEnum.ProcessingFull:
                                GetViewModel().ProcessingText = "Building complete model package!";
                                break;
                            case BuildingStatusEnum.Failed:
                                GetViewModel().ProcessingText = "Processing failed: " + status.StatusDetail;
                                break;
                            case BuildingStatusEnum.AwaitingAcceptance:
                            default:
                                GetViewModel().ProcessingText = "";
                                break;
                        }
                        // Only the two still-building states keep polling. For example,
                        // ProcessingModels leaves PreviewReady false and the next tick polls
                        // again, while Failed, ProcessingFull or AwaitingAcceptance end the
                        // polling.
                        if (status.Status != BuildingStatusEnum.ProcessingModels && status.Status != BuildingStatusEnum.ProcessingPreview)
                        {
                            GetViewModel().Processing = false;
                            GetViewModel().PreviewReady = true;
                        }
                    }
                    catch(Exception)
                    {
                        // If the poll throws, Processing stays true from before the call. The next
                        // tick then clears it, and it skips polling because PreviewReady is now
                        // set.
                        GetViewModel().PreviewReady = true; //ignore any issue here.
                    }
                }
            }
        }

        /// <summary>
        /// This always returns false.
        /// </summary>
        public bool NextEnabled { get { return false; } }


        public AnalysisViewModel GetViewModel()
        { return (AnalysisViewModel)DataContext; }
        public void SetViewModel(AnalysisViewModel _viewmodel)
        { DataContext = _viewmodel; }

        /// <summary>
        /// Write-only. Each assignment replaces Statuses with a new collection instead of changing
        /// the existing one.
        /// </summary>
        public List<ItemViewModel> List
        {
            set
            {
                GetViewModel().Statuses = new ObservableCollection<ItemViewModel>(value);
            }
        }

        /// <summary>
        /// Builds one row per step in the order of Items, then swaps in the whole list at once. The
        /// stored request is also what the timer checks to start polling.
        /// </summary>
        internal void ApplyBuildResult(ElementRequest _exportsteps)
        {
            exportsteps_ = _exportsteps;

            List<ItemViewModel> items = new List<ItemViewModel>();
            foreach (BuildStep i in _exportsteps.Items)
            {
                items.Add(StatusViewModelFromStep(i, _exportsteps));
            }
            List = items;
        }

        private ItemViewModel StatusViewModelFromStep(BuildStep _step, ElementRequest _exportsteps)
        {
            return new ItemViewModel
            {
                IconPath = IconFromStepStatus(_step, _exportsteps),
                Status = DetailFromStepStatus(_step, _exportsteps),
                ShowDetail = DisplayDetailForStep(_step, _exportsteps),
                Detail = ErrorDetailFromStepStatus(_step, _exportsteps)
            };
        }
        /// <summary>
        /// While the export is not Completed, the last step in Items is treated as the current one
        /// and shows the request's Subtitle. Otherwise only EXPORTROOMS can carry text: "Error: "
        /// plus Title when Title is not empty. For example, a request that is not Completed, with
        /// Items [PROPERTIES, EXPORTVIEWS], gives Subtitle for EXPORTVIEWS and "" for PROPERTIES.
        /// </summary>
        private static string ErrorDetailFromStepStatus(BuildStep _step, ElementRequest _exportsteps)
        {
            if (_exportsteps.Kind != ExportOutcome.Completed && _exportsteps.Items != null && _exportsteps.Items.LastOrDefault() == _step)
            {
                return _exportsteps.Subtitle;
            }
            switch (_step)
            {
            case BuildStep.PROPERTIES: return "";
            case BuildStep.EXPORTVIEWS: return "";
            case BuildStep.EXPORTROOMS: if (_exportsteps.Title != string.Empty) return "Error: " + _exportsteps.Title; else return "";
            case BuildStep.EXPORT3D: return "";
            case BuildStep.VALIDATION_COMPLEXITY: return "";
            case BuildStep.UPLOADING: return "";
            case BuildStep.PACKAGING: return "";
            case BuildStep.BOXUPLOADING: return "";
            default: return "";
            }
        }

        /// <summary>
        /// A step with no case here is shown as "Step:" followed by its enum name.
        /// </summary>
        private string DetailFromStepStatus(BuildStep _step, ElementRequest _exportsteps)
        {
            switch (_step)
            {
            case BuildStep.PROPERTIES: return "Exporting Properties";
            case BuildStep.EXPORTVIEWS: return "Exporting Views";
            case BuildStep.EXPORTSHEETS: return "Exporting Sheets";
            case BuildStep.EXPORTROOMS: return "Exporting Rooms";
            case BuildStep.EXPORT3D: return "Exporting 3D";
            case BuildStep.VALIDATION_COMPLEXITY: return "Validating Complexity";
            case BuildStep.UPLOADING: return "Uploading Model";
            case BuildStep.BOXUPLOADING: return "Uploading Reference";
            case BuildStep.PACKAGING: return "Building Reference Environment";
            case BuildStep.VALIDATING: return "Validating";
            case BuildStep.COMPLETE: return "Complete";
            default: return "Step:" + _step.ToString();
            }
        }

        /// <summary>
        /// The checks run in order: completed icon, then in-progress icon for the last step, then
        /// error icon, then information icon. For example, with a request that is not Completed and
        /// Items [A, B, C], A and B get the completed icon and C gets the in-progress icon, even
        /// when C has a Subtitle. The error icon appears only for a step with detail text that is
        /// not last, such as EXPORTROOMS with a Title.
        /// </summary>
        private static ImageSource IconFromStepStatus(BuildStep _step, ElementRequest _exportsteps)
        {
            bool detail = ErrorDetailFromStepStatus(_step, _exportsteps) != string.Empty;

            // A step counts as done when the whole export is Completed, or when the step appears
            // in Items but is not the last entry.
            bool previouscomplete = _exportsteps.Kind == ExportOutcome.Completed || (_exportsteps.Items.Contains(_step) && _exportsteps.Items.LastOrDefault() != _step);
            if (!detail && previouscomplete)
            {
                return EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(),"PluginCore.Resources.icons8_completed_16px_1.png");
            }
            if (_exportsteps.Items != null && _exportsteps.Items.LastOrDefault() == _step)
            {
                return EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(),"PluginCore.Resources.icons8_test_tube_16px_1.png");
            }
            if (detail)
            {
                return EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(),"PluginCore.Resources.icons8_error_16px.png");
            }
            return EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(),"PluginCore.Resources.icons8_information_18px_2.png");
        }

        /// <summary>
        /// This uses the same test as the error icon, so a row shows its detail exactly when it has
        /// error text.
        /// </summary>
        private static bool DisplayDetailForStep(BuildStep _step, ElementRequest _exportsteps)
        {
            return ErrorDetailFromStepStatus(_step, _exportsteps) != string.Empty;
        }

        /// <summary>
        /// The hyperlink's Tag carries the error text. Clicks from any other kind of sender are
        /// ignored.
        /// </summary>
        private void OpenError_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;
            if (hyperlink == null)
                return;
            ShareLinkWindow shareLinkWindow = new ShareLinkWindow();
            shareLinkWindow.Text = hyperlink.Tag as string;
            shareLinkWindow.SetMailToVisible(true);
            DialogService.GetInstance().ShowDialog(shareLinkWindow, null, null);
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void OpenBrowser_Click(object sender, RoutedEventArgs e)
        {
            // The link is the primary format's group prefix plus the site ids. If no poll has
            // succeeded, siterightsid is 0.
            Process.Start(profile_.PrimaryFormat().GetGroup() + "project/view?siteid=" + siteid_ + "&siterightsid=" + siterightsid_);
        }
    }

    /// <summary>
    /// Interaction logic for ShareLinkWindow.xaml
    /// </summary>
    public sealed partial class ShareLinkWindow : Window
    {
        /// <summary>
        /// The default is the empty string. Only writes through the Text property wrapper also
        /// reach the model. A value set on TextProperty directly, for example by a binding, goes
        /// through SetValue and skips the wrapper.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ShareLinkWindow), new UIPropertyMetadata(string.Empty));

        public ShareLinkWindow()
        {
            InitializeComponent();
            // The model has to exist before Text or SetMailToVisible is used, because both cast
            // DataContext.
            SetShareModel(new ShareLinkModel());
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
                GetShareModel().Text = value;
            }
        }

        public void SetMailToVisible(bool _bool)
        {
            // False gives Hidden rather than Collapsed, so the mail control keeps its layout
            // space.
            GetShareModel().MailToVisibility = _bool ? Visibility.Visible : Visibility.Hidden;
        }

        public ShareLinkModel GetShareModel()
        {
            return (ShareLinkModel)DataContext;
        }
        public void SetShareModel(ShareLinkModel _viewmodel)
        {
            DataContext = _viewmodel;
        }

        /// <summary>
        /// Property setters raise PropertyChanged only when the value actually changes, so
        /// assigning an equal value notifies no one.
        /// </summary>
        public sealed class ShareLinkModel : System.ComponentModel.INotifyPropertyChanged
        {

            private System.ComponentModel.PropertyChangedEventHandler PropertyChanged_ = null;

            // Raise the event.
            private void EventRaise(string propertyName)
            {
                if (PropertyChanged_ != null)
                    PropertyChanged_(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }

            /// <summary>
            /// Subscriptions are lock-free. Each attempt combines a snapshot with the new handler
            /// and swaps it in only if the field still holds that snapshot. Otherwise it retries
            /// with the newer value, so a concurrent add or remove is never lost.
            /// </summary>
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    System.ComponentModel.PropertyChangedEventHandler current = PropertyChanged_;
                    System.ComponentModel.PropertyChangedEventHandler previous;
                    do
                    {
                        previous = current;
                        System.ComponentModel.PropertyChangedEventHandler combined = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref PropertyChanged_, combined, previous);
                    }
                    while (current != previous);
                }

                remove
                {
                    System.ComponentModel.PropertyChangedEventHandler current = PropertyChanged_;
                    System.ComponentModel.PropertyChangedEventHandler previous;
                    do
                    {
                        previous = current;
                        System.ComponentModel.PropertyChangedEventHandler remaining = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref PropertyChanged_, remaining, previous);
                    }
                    while (current != previous);
                }
            }

            private string text_;
            public string Text
            {
                get { return text_; }
                set
                {
                    if (text_ == value) return;
                    text_ = value;
                    EventRaise(nameof(Text));
                }
            }

            private Visibility mailtovisibility_;
            public Visibility MailToVisibility
            {
                get { return mailtovisibility_; }
                set
                {
                    if (mailtovisibility_ == value) return;
                    mailtovisibility_ = value;
                    EventRaise(nameof(MailToVisibility));
                }
            }
        }

        /// <summary>
        /// The clipboard gets a fixed template with the error text, followed by the whole primary
        /// log.
        /// </summary>
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText("The following error has been given:\r\n" + Text + "\r\nPlease find attached a screenshot.\r\nRight Click and select paste to attach screenshot\r\n" +
                ErrorLogger.GetInstance().ReadPrimaryLog());
        }

        /// <summary>
        /// The body matches the copied text, but adds an extra blank line before the log. Spaces
        /// are rewritten from '+' to %20 because UrlEncode writes spaces as '+', which a mailto
        /// body does not turn back into spaces.
        /// </summary>
        private void Mail_Click(object sender, RoutedEventArgs e)
        {
            // The text is URL-encoded so the spaces and line breaks survive inside the mailto
            // body.
            string encoded = System.Web.HttpUtility.UrlEncode("The following error has been given:\r\n" + Text + "\r\nPlease find attached a screenshot.\r\nRight Click and select paste to attach screenshot\r\n" + "\r\n" + ErrorLogger.GetInstance().ReadPrimaryLog()).Replace("+", "%20");
            // Starting a mailto URI hands it to the system's registered mail handler rather than
            // sending anything itself.
            Process.Start("mailto:support@vendor.example?Subject=Error%20Message&body=" + encoded);
        }
    }
}
