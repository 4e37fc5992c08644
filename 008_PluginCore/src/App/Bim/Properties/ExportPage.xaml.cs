/*
 * Runs the export step of a wizard around an ExportViewModel held as the page's DataContext,
 * re-raising the view model's change notifications as StateChanged. Site and building lookups run
 * on the thread pool through the view model's mzu and mzv, each given the page's Dispatcher as its
 * state object. Selection handlers clear dependent lists and flags before new data arrives.
 * ExportSelection copies the chosen site, the chosen building and each listed file into
 * ExportOptions, then raises Completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace App.Bim.Properties;

/// <summary>
/// Interaction logic for ExportPage.xaml
/// </summary>
public sealed partial class ExportPage : UserControl, IWizardPage
{
	/// <summary>
	/// Recreated by ConfigureFileDialog on every browse click, so settings never carry over between
	/// clicks.
	/// </summary>
	private OpenFileDialog fileDialog;

	public ExportOptions Options
	{
		set
		{
			// Write-only here; GetOptions reads the same view model property back.
			GetViewModel().Options = value;
		}
	}

	public string Title => "Export to Elviza";

	public bool NextEnabled => GetViewModel().NextEnabled;

	public bool SkipPage => false;

	public event ActionHandler Completed;

	public event EventHandler StateChanged;

	public ExportPage()
	{
	    InitializeComponent();
	    // In the designer no view model is created, so the DataContext is not an ExportViewModel
	    // there.
	    if (!DesignerProperties.GetIsInDesignMode(this))
	    {
	        ExportViewModel viewModel = new ExportViewModel();
	        base.DataContext = viewModel;
	        // The handler passed to mzr re-raises StateChanged with the original sender and args,
	        // copying the event to a local before the null check.
	        GetViewModel().mzr(new EventHandler((object sender, EventArgs args) =>
	        {
	            EventHandler eventHandler = this.StateChanged;
	            if (eventHandler != null)
	            {
	                eventHandler(sender, args);
	            }
	        }));
	    }
	}

	public ExportOptions GetOptions()
	{
		return GetViewModel().Options;
	}

	internal ExportViewModel GetViewModel()
	{
		return (ExportViewModel)base.DataContext;
	}

	internal void SetViewModel(ExportViewModel viewModel)
	{
		base.DataContext = viewModel;
	}

	private void OnLinkClick(object sender, RoutedEventArgs e)
	{
	    Process.Start("https://www.bimportal.example/");
	}

    private void OnSiteSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		// Buildings, models and Next are reset before mzv is queued, so choices from the previous
		// site cannot be used while the lookup runs.
		GetViewModel().Buildings = new List<object>();
		GetViewModel().BuildingsEnabled = false;
		GetViewModel().BuildingModels = new List<object>();
		GetViewModel().BuildingModelsEnabled = false;
		GetViewModel().NextEnabled = false;
		ThreadPool.QueueUserWorkItem(GetViewModel().mzv, base.Dispatcher);
	}

	private void OnBuildingSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		GetViewModel().BuildingModels = new List<object>();
		GetViewModel().BuildingModelsEnabled = false;
		GetViewModel().NextEnabled = GetViewModel().ExportList.Count > 0;
		if (GetViewModel().BuildingModels.Count > 0)
		{
			// Takes the first building model whose ExternalID equals the UniqueId of
			// nfg().ProjectInformation on the options, or null if none matches.
			PluginCore.RPC.ViewBuildingModel model = Enumerable.FirstOrDefault(Enumerable.Select(Enumerable.Where(Enumerable.OfType<ViewModelBase.BuildingItem>((IEnumerable)GetViewModel().BuildingModels), (ViewModelBase.BuildingItem item) => item.nak?.ExternalID == GetOptions()?.nfg().ProjectInformation.UniqueId), (ViewModelBase.BuildingItem item) => item.nak));
			GetViewModel().AddExportFile(GetOptions().nfg().PathName, model);
		}
	}

	private void OnBrowseClick(object sender, RoutedEventArgs e)
	{
		ConfigureFileDialog();
		// Only OK adds files; cancelling leaves the export list unchanged.
		if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
		{
			GetViewModel().AddFiles(fileDialog.FileNames);
		}
	}

	private void ConfigureFileDialog()
	{
	    try
	    {
	        // Any exception while building the dialog is swallowed.
	        fileDialog = new OpenFileDialog();
	        fileDialog.Filter = "Revit Files (*.rvt)|*.rvt";
	        fileDialog.Multiselect = true;
	        fileDialog.Title = "Select Revit files to export";
	    }
	    catch (Exception)
	    {
	    }
	}

	public void LoadSites()
	{
	    // A fresh empty list drops files from any earlier run, and sites stay disabled until mzu
	    // finishes.
	    GetViewModel().ExportList = new ObservableList<ExportViewModel.ExportFile>(new List<ExportViewModel.ExportFile>());
	    GetViewModel().SitesEnabled = false;
	    ThreadPool.QueueUserWorkItem(GetViewModel().mzu, base.Dispatcher);
	}

	public void ExportSelection()
	{
		// With no Completed subscriber the method returns before writing anything to the options.
		if (Completed == null)
		{
			return;
		}
		PluginCore.RPC.ViewSite site = (PluginCore.RPC.ViewSite)GetViewModel().SelectedSite;
		int siteId = site.ID;
		string proxyUrl = site.ProxyUrl;
		int adminSiteRightsId = site.AdminSiteRightsID;
		PluginCore.RPC.ViewBuilding building = (PluginCore.RPC.ViewBuilding)GetViewModel().SelectedBuilding;
		int buildingId = building.BuildingID;
		int baseId = building.BaseID;
		// ndm is emptied before being refilled from ExportList, so repeated calls do not stack
		// children.
		GetOptions().ndm.Clear();
		GetOptions().ndc = siteId;
		GetOptions().ndx = proxyUrl;
		GetOptions().ndd = adminSiteRightsId;
		GetOptions().ndf = buildingId;
		GetOptions().ndg = baseId;
		foreach (ExportViewModel.ExportFile file in GetViewModel().ExportList)
		{
			// ndl grows by one per listed file; for example, two files add two child entries and
			// raise ndl by two.
			GetOptions().ndl++;
			GetOptions().ndm.Add(new ExportOptions
			{
				nex = file.FileName,
				ndx = proxyUrl,
				ndc = siteId,
				ndd = adminSiteRightsId,
				ndf = buildingId,
				ndg = baseId
			});
		}
		// When ndl is zero a message box is shown and Completed is not raised.
		if (GetOptions().ndl == 0)
		{
			MessageBox.Show(Strings.fbt(-144816972), Strings.fbt(-144816287), MessageBoxButton.OK);
			return;
		}
		Completed();
	}

	public sealed class ExportViewModel : ViewModelBase
	{
		private ObservableList<ExportFile> exportList;

		public ObservableList<ExportFile> ExportList
		{
			get
			{
				return exportList;
			}
			set
			{
				// Assigning the same instance again raises no notification.
				if ((object)exportList == (object)value)
				{
					return;
				}
				exportList = value;
				mzt(Strings.fbt(-144817127));
			}
		}

		internal void AddExportFile(string filePath, PluginCore.RPC.ViewBuildingModel buildingModel)
		{
			// Duplicates are detected by exact string comparison of paths, so adding the same path
			// twice keeps one entry while NextEnabled is still recomputed.
			if (ExportList.All((ExportFile file) => file.FileName != filePath))
			{
				ExportList.Add(new ExportFile
				{
					FileName = filePath,
					ModelName = Path.GetFileNameWithoutExtension(filePath),
					nak = buildingModel
				});
			}
			NextEnabled = ExportList.Count > 0;
		}

		internal void AddFiles(string[] files)
		{
			// An empty array returns without recomputing NextEnabled.
			if (files.Length < 1)
			{
				return;
			}
			foreach (string file in files)
			{
				// AddExportFile is called once per BuildingItem, but its duplicate check keeps
				// only the first pairing. If BuildingModels holds no BuildingItem, or the file
				// equals the PathName from nfg() on Options, nothing is added for that file.
				foreach (object entry in BuildingModels)
				{
					ViewModelBase.BuildingItem item = entry as ViewModelBase.BuildingItem;
					if (item != null && !(Options?.nfg().PathName == file))
					{
						AddExportFile(file, item.nak);
					}
				}
			}
			NextEnabled = ExportList.Count > 0;
		}

		public sealed class ExportFile : ViewModelBase.BuildingItem, INotifyPropertyChanged
		{
			public event PropertyChangedEventHandler PropertyChanged;

			[avr]
			protected void OnPropertyChanged(string propertyName)
			{
				// The handler is copied to a local before the null check and the call.
				PropertyChangedEventHandler handler = PropertyChanged;
				if (handler != null)
				{
					handler(this, new PropertyChangedEventArgs(propertyName));
				}
			}
		}
	}
}
