/*
 * Runs a wizard page where the user picks a site, then a building, then the files to export, using
 * an ExportViewModel held as the DataContext. CommitPage empties the export list and loads the
 * sites on a pool thread. Choosing a site clears the buildings and models and queues a building
 * load. Choosing a building loads its models at once and adds the open document's file. ShowPage
 * calls CompleteExport, which copies the selected site and building into Options and adds one
 * entry per listed file. It then raises ExportCompleted, or shows a message if the list is empty.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace PririLor.Ui
{
    public sealed partial class ExportPage : UserControl, IWizardPage
    {
        /// <summary>
        /// Built again on every Add Files click, so no choices carry over from one opening to the
        /// next.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog fileDialog;
        public event CompletionHandler ExportCompleted;

        public event EventHandler StateChanged;

        public ExportPage()
        {
            InitializeComponent();
            // In the designer no view model is made, so GetViewModel returns null there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                DataContext = new ExportViewModel();
                // View-model state changes are passed on as this page's StateChanged, with the
                // original sender.
                GetViewModel().AddStateChanged(delegate (object sender, EventArgs e)
                {
                    StateChanged?.Invoke(sender, e);
                });
            }
        }

        public ExportOptions GetOptions()
        {
            return GetViewModel().Options;
        }

        /// <summary>
        /// Write-only; the value is read back through GetOptions.
        /// </summary>
        public ExportOptions Options
        {
            set
            {
                GetViewModel().Options = value;
            }
        }

        public string Title => ResourceDecoder.GetString(1125792654);

        public bool NextEnabled => GetViewModel().NextEnabled;

        public bool SkipPage => false;

        internal ExportViewModel GetViewModel()
        {
            // The cast returns null when DataContext is unset and throws if it holds any other
            // type.
            return (ExportViewModel)DataContext;
        }

        internal void SetViewModel(ExportViewModel a)
        {
            DataContext = a;
        }

        private void OnHelpLinkClick(object sender, RoutedEventArgs e)
        {
            Process.Start(ResourceDecoder.GetString(1125792697));
        }

        /// <summary>
        /// Everything that depends on the site is cleared and disabled before the reload, so no
        /// building or model from the old site can still be chosen.
        /// </summary>
        private void OnSiteSelectionChanged(object a, SelectionChangedEventArgs b)
        {
            GetViewModel().Buildings = new List<object>();
            GetViewModel().BuildingsEnabled = false;
            GetViewModel().BuildingModels = new List<object>();
            GetViewModel().BuildingModelsEnabled = false;
            GetViewModel().NextEnabled = false;
            // The worker gets the page's Dispatcher as its state argument.
            ThreadPool.QueueUserWorkItem(GetViewModel().LoadBuildingsWorker, Dispatcher);
        }

        private void OnBuildingSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetViewModel().BuildingModels = new List<object>();
            GetViewModel().BuildingModelsEnabled = false;
            // The chosen building's models are loaded here, on the UI thread, so the open
            // document's file below and the files added later can take their model.
            GetViewModel().LoadBuildingModelsWorker(null);
            // Choosing a site turned Next off, so it is set again from the files already listed.
            GetViewModel().NextEnabled = GetViewModel().ExportList.Count > 0;
            if (GetViewModel().BuildingModels.Count > 0)
            {
                // Finds the model whose ExternalID matches the open document's project UniqueId.
                // If none matches, FirstOrDefault gives null and the file is added with no model.
                IEnumerable<ExportWindow.ExportViewModel.ModelEntry> obj = from b in GetViewModel().BuildingModels.OfType<ExportWindow.ExportViewModel.ModelEntry>()
                    where b.BuildingModel?.ExternalID == GetOptions()?.GetDocument().ProjectInformation.UniqueId
                    select b;
                ViewBuildingModel buildingModel = obj.Select((ExportWindow.ExportViewModel.ModelEntry a) => a.BuildingModel).FirstOrDefault();
                GetViewModel().AddExportItem(GetOptions().GetDocument().PathName, buildingModel);
            }
        }

        private void OnAddFilesClick(object a, RoutedEventArgs b)
        {
            CreateFileDialog();
            // Nothing happens if the dialog is cancelled.
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                GetViewModel().AddFiles(fileDialog.FileNames);
            }
        }

        private void CreateFileDialog()
        {
            // Any exception while setting up the dialog is caught and ignored here.
            try
            {
                fileDialog = new System.Windows.Forms.OpenFileDialog();
                fileDialog.Filter = ResourceDecoder.GetString(1125792627);
                fileDialog.Multiselect = true;
                fileDialog.Title = ResourceDecoder.GetString(1125792539);
            }
            catch (Exception)
            {
            }
        }

        void IWizardPage.CommitPage()
        {
            LoadSites();
        }

        void IWizardPage.ShowPage()
        {
            CompleteExport();
        }

        public void LoadSites()
        {
            // A new empty list replaces the old one before the sites load, so files from an
            // earlier pass are gone and AddExportItem has a list to add to.
            GetViewModel().ExportList = new NotifyingCollection<ExportViewModel.ExportItem>(new List<ExportViewModel.ExportItem>());
            GetViewModel().SitesEnabled = false;
            ThreadPool.QueueUserWorkItem(GetViewModel().LoadSitesWorker, Dispatcher);
        }

        public void CompleteExport()
        {
            // With no handler attached, the method does nothing, and Options keeps its old values.
            if (this.ExportCompleted != null)
            {
                // SelectedSite and SelectedBuilding are cast to ViewSite and ViewBuilding, so both
                // must be chosen before this runs.
                int iD = ((ViewSite)GetViewModel().SelectedSite).ID;
                string proxyUrl = ((ViewSite)GetViewModel().SelectedSite).ProxyUrl;
                int adminSiteRightsID = ((ViewSite)GetViewModel().SelectedSite).AdminSiteRightsID;
                int buildingID = ((ViewBuilding)GetViewModel().SelectedBuilding).BuildingID;
                int baseID = ((ViewBuilding)GetViewModel().SelectedBuilding).BaseID;
                // Files and FileCount are cleared first so running this again does not repeat or
                // count earlier entries.
                GetOptions().Files.Clear();
                GetOptions().FileCount = 0;
                GetOptions().SiteId = iD;
                GetOptions().ProxyUrl = proxyUrl;
                GetOptions().AdminSiteRightsId = adminSiteRightsID;
                GetOptions().BuildingId = buildingID;
                GetOptions().BaseId = baseID;
                // Each file gets its own ExportOptions with the same site, building and proxy
                // values. Example: two listed files leave FileCount at 2 and two entries in Files.
                foreach (ExportViewModel.ExportItem exportItem in GetViewModel().ExportList)
                {
                    GetOptions().FileCount++;
                    GetOptions().Files.Add(new ExportOptions
                    {
                        FileName = exportItem.FileName,
                        ProxyUrl = proxyUrl,
                        SiteId = iD,
                        AdminSiteRightsId = adminSiteRightsID,
                        BuildingId = buildingID,
                        BaseId = baseID
                    });
                }

                // With no files, the user sees a message and ExportCompleted is not raised.
                if (GetOptions().FileCount == 0)
                {
                    MessageBox.Show(ResourceDecoder.GetString(1125792562), ResourceDecoder.GetString(1125791975), MessageBoxButton.OK);
                }
                else
                {
                    this.ExportCompleted?.Invoke();
                }
            }
        }
    }
}
