/*
 * Drives a wizard page that picks a site, a building and the files to upload. Changing the site
 * clears the building lists and reloads buildings on a pool thread. Choosing a building loads its
 * models, then adds the open Revit document's file with its matching model. Browsing adds more
 * files, each tied to the first listed model. Activating the page copies the site and building IDs
 * and each listed file into the shared UploadSession, then raises ExportRequested. Deactivating
 * clears the list and reloads sites.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using PluginCore.RPC;

namespace BoxUpload
{
	public sealed partial class ExportPage : UserControl, IWizardPage
	{
		public ExportPage()
		{
			this.InitializeComponent();
			// Skipped in the designer, so GetViewModel returns null there and the members that use
			// it fail.
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				ExportViewModel viewModel = new ExportViewModel();
				this.DataContext = viewModel;
				// Relays the view model's completion through this page's Completed event.
				this.GetViewModel().AddExportListener(new EventHandler(this.OnViewModelCompleted));
			}
		}

		public UploadSession GetOptions()
		{
			return this.GetViewModel().Options;
		}

		public UploadSession Options
		{
			set
			{
				this.GetViewModel().Options = value;
			}
		}

		public string Title => StringResolver.Decode(344075850);

		public bool NextEnabled => this.GetViewModel().NextEnabled;

		public bool SkipPage => false;

		/// <summary>
		/// Casts DataContext, so a view model set by SetViewModel replaces the one made in the
		/// constructor for every member.
		/// </summary>
		internal ExportViewModel GetViewModel()
		{
			return (ExportViewModel)this.DataContext;
		}

		internal void SetViewModel(ExportViewModel viewModel)
		{
			this.DataContext = viewModel;
		}

		public event ProgressCallback ExportRequested;

		public event EventHandler Completed;

		private void OnViewModelCompleted(object sender, EventArgs e)
		{
			if (this.Completed != null)
			{
				// Forwards the view model's sender, not this page.
				this.Completed(sender, e);
			}
		}

		private void CboSites_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Dependent lists and Next are cleared before the reload, so no building or model from
			// the old site stays selectable.
			this.GetViewModel().Buildings = new List<object>();
			this.GetViewModel().BuildingsEnabled = false;
			this.GetViewModel().BuildingModels = new List<object>();
			this.GetViewModel().BuildingModelsEnabled = false;
			this.GetViewModel().NextEnabled = false;
			// The page's Dispatcher is passed as the work item's state for the background loader.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().LoadBuildingsAsync), base.Dispatcher);
		}

		private void CboBuildings_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.GetViewModel().BuildingModels = new List<object>();
			this.GetViewModel().BuildingModelsEnabled = false;
			// The chosen building's models are loaded here, on the UI thread, so the open
			// document's file below and the files added later can take their model. Without a
			// building the list stays empty and the branch is skipped.
			this.GetViewModel().LoadBuildingModelsAsync(null);
			// Next follows the list, so files already added keep it enabled.
			this.GetViewModel().NextEnabled = (this.GetViewModel().ExportList.Count > 0);
			if (this.GetViewModel().BuildingModels.Count > 0)
			{
				// Finds the building model whose ExternalID equals the open document's project
				// UniqueId; FirstOrDefault yields null when none matches, and AddFile then stores
				// a null Model.
				ViewBuildingModel viewModel = Enumerable.FirstOrDefault<ViewBuildingModel>(Enumerable.Select<ExportWizardPage.ExportViewModel.ModelItem, ViewBuildingModel>(Enumerable.Where<ExportWizardPage.ExportViewModel.ModelItem>(Enumerable.OfType<ExportWizardPage.ExportViewModel.ModelItem>(this.GetViewModel().BuildingModels), this.IsProjectModel), x => x.Model));
				this.GetViewModel().AddFile(this.GetOptions().GetDocument().PathName, viewModel);
			}
		}

		private void HelpLink_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(StringResolver.Decode(344075901));
		}

		private void BrowseButton_Click(object sender, RoutedEventArgs e)
		{
			// A new dialog is built on every click with an IFC/ZIP filter and multi-select; any
			// failure while building it is swallowed.
			this.SelectFiles();
			if (this.openFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this.GetViewModel().AddFiles(this.openFileDlg.FileNames);
			}
		}

		private void SelectFiles()
		{
			try
			{
				this.openFileDlg = new System.Windows.Forms.OpenFileDialog();
				this.openFileDlg.Filter = "IFC (*.ifc)|*.ifc|ZIP (*.zip)|*.zip";
				this.openFileDlg.Multiselect = true;
				this.openFileDlg.Title = "Выбор файлов";
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Replaces the list with a new empty collection so its setter raises ExportList, then
		/// reloads sites in the background with the site box disabled.
		/// </summary>
		public void ResetExports()
		{
			this.GetViewModel().ExportList = new NotifyingCollection<ExportViewModel.ExportItem>(new List<ExportViewModel.ExportItem>());
			this.GetViewModel().SitesEnabled = false;
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().LoadSitesAsync), base.Dispatcher);
		}

		public void ExportSelectedItems()
		{
			if (this.ExportRequested != null)
			{
				// Needs a selected site and building, since their fields are read through direct
				// casts.
				int siteId = ((ViewSite)this.GetViewModel().SelectedSite).ID;
				string proxyUrl = ((ViewSite)this.GetViewModel().SelectedSite).ProxyUrl;
				int adminRightsId = ((ViewSite)this.GetViewModel().SelectedSite).AdminSiteRightsID;
				int buildingId = ((ViewBuilding)this.GetViewModel().SelectedBuilding).BuildingID;
				int baseId = ((ViewBuilding)this.GetViewModel().SelectedBuilding).BaseID;
				// Clearing ChildSessions first keeps repeated activations from piling up sessions.
				this.GetOptions().ChildSessions.Clear();
				this.GetOptions().RetryCount = 0;
				this.GetOptions().SourceCount = siteId;
				this.GetOptions().PathTemplate = proxyUrl;
				this.GetOptions().TargetCount = adminRightsId;
				this.GetOptions().ElementTotal = buildingId;
				this.GetOptions().ViewCount = baseId;
				foreach (ExportViewModel.ExportItem item in this.GetViewModel().ExportList)
				{
					// RetryCount counts one per export item and is the only emptiness check below;
					// it is reset before the loop, so each call counts only its own items.
					this.GetOptions().RetryCount++;
					// Each child session carries one file path in OwnerEmail plus the same site
					// and building values as the parent.
					this.GetOptions().ChildSessions.Add(new UploadSession
					{
						OwnerEmail = item.FileName,
						PathTemplate = proxyUrl,
						SourceCount = siteId,
						TargetCount = adminRightsId,
						ElementTotal = buildingId,
						ViewCount = baseId
					});
				}
				if (this.GetOptions().RetryCount == 0)
				{
					MessageBox.Show(StringResolver.Decode(344076022), StringResolver.Decode(344075555), MessageBoxButton.OK);
					return;
				}
				// Raised only when there is a subscriber and at least one file; otherwise the
				// method shows a message or does nothing.
				this.ExportRequested();
			}
		}

		void IWizardPage.Activate()
		{
			this.ExportSelectedItems();
		}

		void IWizardPage.Deactivate()
		{
			this.ResetExports();
		}

		private bool IsProjectModel(ExportWizardPage.ExportViewModel.ModelItem x)
		{
			// Null on either side counts as a match: with no Options, an item whose Model is null
			// matches too.
			ViewBuildingModel model = x.Model;
			string result = (model != null) ? model.ExternalID : null;
			UploadSession options = this.GetOptions();
			string uniqueId = (options != null) ? options.GetDocument().ProjectInformation.UniqueId : null;
			return result == uniqueId;
		}

		private System.Windows.Forms.OpenFileDialog openFileDlg;

		public sealed class ExportViewModel : ExportWizardPage.ExportViewModel
		{
			public NotifyingCollection<ExportItem> ExportList
			{
				get
				{
					return this.exportList;
				}
				set
				{
					// Uses ==, so assigning the current collection again raises no notification.
					if (!(this.exportList == value))
					{
						this.exportList = value;
						this.RaisePropertyChanged("ExportList");
					}
				}
			}

			internal void AddFile(string filePath, ViewBuildingModel viewModel)
			{
				// Skips paths already listed, so the first model given for a path is kept. For
				// example, "C:\m\Tower.ifc" adds ModelName "Tower".
				if (Enumerable.All<ExportItem>(this.ExportList, x => x.FileName != filePath))
				{
					NotifyingCollection<ExportItem> exportItems = this.ExportList;
					ExportItem exportItem = new ExportItem();
					exportItem.FileName = filePath;
					exportItem.ModelName = Path.GetFileNameWithoutExtension(filePath);
					exportItem.Model = viewModel;
					exportItems.Add(exportItem);
				}
				// Recomputed even when nothing was added.
				this.NextEnabled = (this.ExportList.Count > 0);
			}

			internal void AddFiles(string[] fileNames)
			{
				// With no building models loaded, nothing is added. With two files and three model
				// items, AddFile runs six times but adds two items, each using the first item's
				// model. The open document's own path is skipped here.
				if (!(fileNames.Length < 1))
				{
					foreach (string path in fileNames)
					{
						foreach (object obj in this.BuildingModels)
						{
							ModelItem modelItem = obj as ModelItem;
							if (modelItem != null)
							{
								UploadSession options = this.Options;
								if (((options != null) ? options.GetDocument().PathName : null) != path)
								{
									this.AddFile(path, modelItem.Model);
								}
							}
						}
					}
					this.NextEnabled = (this.ExportList.Count > 0);
				}
			}

			private NotifyingCollection<ExportItem> exportList;

			/// <summary>
			/// Raises PropertyChanged with the item itself as sender; OnPropertyChanged is its only
			/// raiser.
			/// </summary>
			public sealed class ExportItem : ModelItem, INotifyPropertyChanged
			{
				public event PropertyChangedEventHandler PropertyChanged;

				[NotifyPropertyChangedInvocator]
				protected void OnPropertyChanged(string propertyName)
				{
					PropertyChangedEventHandler handler = this.PropertyChanged;
					if (handler != null)
					{
						handler(this, new PropertyChangedEventArgs(propertyName));
					}
				}
			}
		}
	}
}
