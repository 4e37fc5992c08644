using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace App.Bim.Properties
{
    public sealed class ExportProgressWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {

        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        private string url;
        private int session;
        private int siteRightId;
        private ExportSession _em;

        private System.Collections.Generic.List<ModelDescriptor> modelList;

        internal System.Windows.Controls.DataGrid exportGrid;

        private bool _contentLoaded;

        public ExportProgressWindow(System.Collections.Generic.List<ModelDescriptor> models, string serviceUrl, int sessionId, ExportSession em)
        {
            modelList = models;
            SetViewModel(new ExportViewModel());
            GetViewModel().CalbedexLogo = ResourceLoader.kmb(System.Reflection.Assembly.GetExecutingAssembly(), "CalbedexBIM.Resources.Images.logo.png");

            InitializeComponent();
            this.GetViewModel().ExportModels = new System.Collections.ObjectModel.ObservableCollection<ExportViewModel.ExportModel>();
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                System.Collections.Generic.List<StatusItem> statusList = new System.Collections.Generic.List<StatusItem>();
                statusList.Add(new StatusItem { IconPath = ResourceLoader.kmb(System.Reflection.Assembly.GetExecutingAssembly(), "CalbedexBIM.Resources.Images.AlertListItem_16.png"), Status = "Ready" });
                statusList.Add(new StatusItem { IconPath = ResourceLoader.kmb(System.Reflection.Assembly.GetExecutingAssembly(), "CalbedexBIM.Resources.Images.AlertListItem_16.png"), Status = "Ready", ShowDetail = true });
                statusList.Add(new StatusItem { IconPath = ResourceLoader.kmb(System.Reflection.Assembly.GetExecutingAssembly(), "CalbedexBIM.Resources.Images.busy.cube.png"), Status = "Running" });
                statusList.Add(new StatusItem { IconPath = ResourceLoader.kmb(System.Reflection.Assembly.GetExecutingAssembly(), "CalbedexBIM.Resources.Images.busy.cube.png"), Status = "Processing Models" });
                statusList.Add(new StatusItem { IconPath = ResourceLoader.kmb(System.Reflection.Assembly.GetExecutingAssembly(), "CalbedexBIM.Resources.Images.busy.cube.png"), Status = "Started: 2022/01/01 04:40:00" });
                this.List = statusList;
            }
            foreach (ModelDescriptor model in models)
            {
                GetViewModel().ExportModels.Add(new ExportViewModel.ExportModel()
                {
                    Success = false,
                    PreviewReady = false,
                    Processing = true,
                    ProcessingText = string.Empty,
                    crz = model
                });
            }
            _em = em;
            url = serviceUrl;
            session = sessionId;
            timer.Interval = new System.TimeSpan(0, 0, 5);
            timer.Tick += new System.EventHandler(Timer_Tick);
            Closed += (s, e) => timer.Stop();
            timer.Start();
        }

        public ExportViewModel GetViewModel()
        {
            return (ExportViewModel)this.DataContext;
        }

        public void SetViewModel(ExportViewModel a)
        {
            this.DataContext = a;
        }

        public System.Collections.Generic.List<StatusItem> List
        {
            set
            {
                this.GetViewModel().Statuses = new System.Collections.ObjectModel.ObservableCollection<StatusItem>(value);
            }
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            if (modelList != null && modelList.Count > 0)
            {
                var index = GetViewModel().ModelIndex;

                ExportViewModel.ExportModel model = GetViewModel().ExportModels[index];
                GetViewModel().ExportModels[index].Success = model.crz.kyt == ModelStatus.Ready;

                model.Processing = false;
                if (model.crz.kyt == ModelStatus.Ready)
                {
                    if (!model.PreviewReady)
                    {
                        model.Processing = true;
                        try
                        {
                            string url = this.url;
                            SiteContext context = ServiceLocator.lfz.cqo();
                            BuildingClient bim = new BuildingClient(url, context.kts());
                            var siteStatus = bim.kdo(session);
                            this.siteRightId = siteStatus.SiteRightsID;



                            switch (siteStatus.Status)
                            {
                                case PluginCore.RPC.BuildingStatusEnum.ProcessingModels:
                                    model.ProcessingText = "Processing Models...";
                                    break;
                                case PluginCore.RPC.BuildingStatusEnum.ProcessingPreview:
                                    model.ProcessingText = "Processing Preview...";
                                    break;
                                case PluginCore.RPC.BuildingStatusEnum.ProcessingFull:
                                    model.ProcessingText = "Processing BIM360...";
                                    break;
                                case PluginCore.RPC.BuildingStatusEnum.Failed:
                                    model.ProcessingText = "Processing Failed.  " + siteStatus.StatusDetail;
                                    break;
                                case PluginCore.RPC.BuildingStatusEnum.AwaitingAcceptance:
                                    model.ProcessingText = string.Empty;
                                    break;
                                default:
                                    model.ProcessingText = string.Empty;
                                    break;
                            }
                            if (siteStatus.Status != PluginCore.RPC.BuildingStatusEnum.ProcessingModels && siteStatus.Status != PluginCore.RPC.BuildingStatusEnum.ProcessingPreview)
                            {
                                model.Processing = false;
                                model.PreviewReady = true;
                            }
                        }
                        catch (System.Exception)
                        {
                            model.PreviewReady = true;
                        }
                    }
                }
            }

        }
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/CalbedexBIM;component/ui/uploadmodelprogresswindow.xaml", System.UriKind.Relative);

#line 1 "..\..\UI\UploadModelProgressWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

#line default
#line hidden
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                this.exportGrid = ((System.Windows.Controls.DataGrid)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}
