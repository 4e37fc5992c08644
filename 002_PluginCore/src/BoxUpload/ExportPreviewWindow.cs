/*
 * Shows a WPF window listing exported models and polls a remote service every five seconds to
 * report the server-side processing state of the model at the view model's current index. The
 * constructor builds the view model, adds one row per export request and starts a dispatcher timer
 * whose ticks call CheckBuildingStatus. Each tick refreshes that row's Success and Processing
 * flags and, while an exported row's preview is not ready, asks the service for the building
 * status and maps it to display text. Once the service reports a state other than ProcessingModels
 * or ProcessingPreview, or the request throws, the row is marked preview-ready and later ticks
 * skip the service call.
 */
using System;
using System.Security.Cryptography;
using System.Security.Authentication;
using PluginCore;
using PluginCore.RPC;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Autodesk.Revit.Attributes;
using System.IO.Compression;
using System.Windows.Forms;
using System.Dynamic;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Security.Principal;

namespace BoxUpload
{   /// <summary>
    /// Interaction logic for ExportPreviewWindow.xaml
    /// </summary>
    public sealed partial class ExportPreviewWindow : Window
    {   
        /// <summary>
        /// DispatcherTimer raises Tick on the window's dispatcher thread, so CheckBuildingStatus
        /// can update bound view model properties directly, and the status request runs on that
        /// thread while it waits.
        /// </summary>
        DispatcherTimer _timer = new DispatcherTimer();
        string _username;
        int _startingModelID;
        int _siteRightsID;
        FormatProfile _formatProfile;
        /// <summary>
        /// Same list the rows are built from, kept so each tick can skip all work when it is null
        /// or empty.
        /// </summary>
        List<ElementRequest> _exportModels;

        public ExportPreviewWindow(List<ElementRequest> exportModels, string username, int startingModelID, FormatProfile formatProfile)
        {
            _exportModels = exportModels;
            // The view model is assigned as DataContext before InitializeComponent, so the XAML
            // bindings resolve against it from the start; GetViewModel casts DataContext back and
            // assumes this assignment.
            this.SetViewModel(new ViewModel());
            this.GetViewModel().CalbedexLogo = EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(), "TalmeVel.d0_.ico");
            InitializeComponent();
            // A fresh collection is created after InitializeComponent; rows are added to it below,
            // so the bound list fills in as they arrive.
            this.GetViewModel().ExportModels = new System.Collections.ObjectModel.ObservableCollection<ViewModel.ExportModelItem>();
            // Only in the designer are sample status rows shown, so the layout can be previewed
            // without live data.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                List<ItemViewModel> StatusList = new List<ItemViewModel>();
                StatusList.Add(new ItemViewModel { IconPath = EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(), "TalmeVel.d7_.jpg"), Status = "Waiting for manual upload and processing by Calbedex." });
                StatusList.Add(new ItemViewModel { IconPath = EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(), "TalmeVel.d7_.jpg"), Status = "Waiting for manual upload and processing by Calbedex." , ShowDetail = true });
                StatusList.Add(new ItemViewModel { IconPath = EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(), "TalmeVel.d18_.jpg") , Status = "The exported model is ready." });
                StatusList.Add(new ItemViewModel { IconPath = EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(), "TalmeVel.d18_.jpg"), Status = "Uploading of the models is under way" } );
                StatusList.Add(new ItemViewModel { IconPath = EmbeddedResourceLoader.LoadResourceImage(Assembly.GetExecutingAssembly(), "TalmeVel.d18_.jpg"), Status = "There was an error uploading. Please try again at another time." } );
                List = StatusList; 

            }
            // One row per export request in list order, each starting in the processing state with
            // empty text until the first tick runs.
            foreach (var a in exportModels)
            {
                this.GetViewModel().ExportModels.Add(new ViewModel.ExportModelItem { Success = false, PreviewReady = false, Processing = true, ProcessingText = "", Data = a });
            }

            _formatProfile = formatProfile;
            _username = username;
            _startingModelID = startingModelID;

           
            // TimeSpan(0, 0, 5) is zero hours, zero minutes and five seconds.
            _timer.Interval = new TimeSpan(0, 0, 5);
            _timer.Tick += CheckBuildingStatus;
            _timer.Start();
        }

        public ViewModel GetViewModel()
        {
            return (ViewModel)this.DataContext;
        }
        public void SetViewModel(ViewModel viewModel)
        {
            this.DataContext = viewModel;
        }
        /// <summary>
        /// Set-only: each assignment replaces Statuses with a new observable collection copied from
        /// the given list.
        /// </summary>
        public List<ItemViewModel> List
        {
            set
            {
                this.GetViewModel().Statuses = new System.Collections.ObjectModel.ObservableCollection<ItemViewModel>(value);
            }
        }

        /// <summary>
        /// Works on a single row, the one at the view model's ModelIndex, per tick; Success and
        /// Processing are recomputed every tick, and the service is queried only while that row is
        /// exported and not yet preview-ready.
        /// </summary>
        private void CheckBuildingStatus(object sender, EventArgs e)
        {
            if (_exportModels != null && _exportModels.Count > 0)
            {
                int ModelIndex = this.GetViewModel().ModelIndex;
                var ExportModel = this.GetViewModel().ExportModels[ModelIndex];
                this.GetViewModel().ExportModels[ModelIndex].Success = ExportModel.Data.Kind == ExportOutcome.Exported;

                // Cleared on every tick, then set back to true below only while a status request
                // is still needed.
                this.GetViewModel().ExportModels[ModelIndex].Processing = false;
                if (ExportModel.Data.Kind == ExportOutcome.Exported)
                {
                    if (ExportModel.PreviewReady == false)
                    {
                        ExportModel.Processing = true;
                        try
                        {
                            // The status is requested for the starting model ID, using the
                            // username and the session's primary format code.
                            var buildingStatus = new ExceptionThrowingComparer(_username, ModelExporter.Session.PrimaryFormat().GetCode()).GetBuildingStatus(_startingModelID);

                            _siteRightsID = buildingStatus.SiteRightsID;
                            switch (buildingStatus.Status)
                            {
                                case BuildingStatusEnum.ProcessingModels:
                                    ExportModel.ProcessingText = "Processing the models on Calbedex";
                                    break;

                                case BuildingStatusEnum.ProcessingPreview:
                                    ExportModel.ProcessingText = "Processing a preview on Calbedex";
                                    break;
                                case BuildingStatusEnum.ProcessingFull:
                                    ExportModel.ProcessingText = "Processing the full models on Calbedex";
                                    break;
                                case BuildingStatusEnum.Failed:
                                    ExportModel.ProcessingText = "Processing of the model failed, " + buildingStatus.StatusDetail;
                                    break;
                                case BuildingStatusEnum.AwaitingAcceptance:
                                // AwaitingAcceptance and any unlisted status leave the text empty.
                                default:
                                    ExportModel.ProcessingText = "";
                                    break;
                            }
                            // Only the two in-progress states keep polling; for example
                            // ProcessingFull shows "Processing the full models on Calbedex" and
                            // also marks the row preview-ready, so later ticks make no further
                            // request.
                            if (buildingStatus.Status != BuildingStatusEnum.ProcessingModels && buildingStatus.Status != BuildingStatusEnum.ProcessingPreview)
                            {
                                ExportModel.Processing = false;
                                ExportModel.PreviewReady = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // On any service error the row is marked preview-ready, which stops
                            // all later polling for it, and the error is shown in place of the spinner.
                            ExportModel.Processing = false;
                            ExportModel.ProcessingText = "There was an error checking the status of the model, " + ex.Message;
                            ExportModel.PreviewReady = true;
                        }
                    }



                }
            }

        }
    }
}
