/*
 * Shows one progress row per model passed in and polls every five seconds to refresh the row
 * chosen by the view model's ModelIndex. The constructor sets the view model, builds one row per
 * model and starts a DispatcherTimer. Each tick copies the model's done state into its row. Once
 * that model is done, the tick asks the service at serviceUrl for the building's status until the
 * preview stage is over or a call fails, and after that the row is not checked again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace c
{
	public sealed partial class ExportProgressWindow : Window
	{

		private string serviceUrl;

		private int buildingId;

		private int siteRightsId;

		private ym context;

		private List<akv> models;

		/// <summary>
		/// DispatcherTimer raises Tick on the dispatcher thread it was created on, so the handler
		/// can change rows bound to the UI without marshalling.
		/// </summary>
		private DispatcherTimer statusTimer = new DispatcherTimer();

		public ExportProgressWindow(List<akv> models, string serviceUrl, int buildingId, ym context)
		{
			this.models = models;
			// The view model must be in place before InitializeComponent so markup bindings
			// resolve against it, and the logo assignment that follows already reads it through
			// GetViewModel.
			SetViewModel(new arw());
			GetViewModel().CalbedexLogo = tw.gfb(System.Reflection.Assembly.GetExecutingAssembly(), pw.fiw(1487008068));
			InitializeComponent();
			GetViewModel().ExportModels = new ObservableCollection<arw.arx>();
			// In the designer only, sample entries are pushed through the List setter so the
			// layout has content to show.
			if (DesignerProperties.GetIsInDesignMode(this))
			{
				var statuses = new List<wx>
				{
					new wx
					{
						IconPath = tw.gfb(System.Reflection.Assembly.GetExecutingAssembly(), pw.fiw(1486982561)),
						Status = pw.fiw(1486982473)
					},
					new wx
					{
						IconPath = tw.gfb(System.Reflection.Assembly.GetExecutingAssembly(), pw.fiw(1486982561)),
						Status = pw.fiw(1486982473),
						ShowDetail = true
					},
					new wx
					{
						IconPath = tw.gfb(System.Reflection.Assembly.GetExecutingAssembly(), pw.fiw(1486982493)),
						Status = pw.fiw(1486982496)
					},
					new wx
					{
						IconPath = tw.gfb(System.Reflection.Assembly.GetExecutingAssembly(), pw.fiw(1486982493)),
						Status = pw.fiw(1486982458)
					},
					new wx
					{
						IconPath = tw.gfb(System.Reflection.Assembly.GetExecutingAssembly(), pw.fiw(1486982493)),
						Status = pw.fiw(1486982398)
					}
				};
				List = statuses;
			}
			// Every row starts as processing, not successful and without a preview, and rows keep
			// the order of models, which ModelIndex indexes into.
			foreach (akv model in models)
			{
				ObservableCollection<arw.arx> exportModels = GetViewModel().ExportModels;
				arw.arx exportModel = new arw.arx();
				exportModel.Success = false;
				exportModel.PreviewReady = false;
				exportModel.Processing = true;
				exportModel.ProcessingText = string.Empty;
				exportModel.lbk = model;
				exportModels.Add(exportModel);
			}
			this.context = context;
			this.serviceUrl = serviceUrl;
			this.buildingId = buildingId;
			statusTimer.Interval = new System.TimeSpan(0, 0, 5);
			statusTimer.Tick += (EventHandler)delegate(object sender, System.EventArgs args)
			{
				// With no models there are no rows to index, so the tick does nothing.
				if (this.models == null || this.models.Count <= 0)
				{
					return;
				}
				int modelIndex = GetViewModel().ModelIndex;
				arw.arx current = GetViewModel().ExportModels[modelIndex];
				// Success mirrors whether the model has reached ane.Done, and the service is
				// queried only for a done model whose preview is not yet ready.
				GetViewModel().ExportModels[modelIndex].Success = current.lbk.jny == ane.Done;
				current.Processing = false;
				if (current.lbk.jny != ane.Done || current.PreviewReady)
				{
					return;
				}
				current.Processing = true;
				try
				{
					string url = this.serviceUrl;
					hc session = avo.lrj.hhn();
					aez client = new aez(url, session.czq());
					PluginCore.RPC.BuildingStatus status = client.gya(this.buildingId);
					siteRightsId = status.SiteRightsID;
					switch (status.Status)
					{
					case PluginCore.RPC.BuildingStatusEnum.ProcessingModels:
						current.ProcessingText = pw.fiw(1486982321);
						break;
					case PluginCore.RPC.BuildingStatusEnum.ProcessingPreview:
						current.ProcessingText = pw.fiw(1486982239);
						break;
					case PluginCore.RPC.BuildingStatusEnum.ProcessingFull:
						current.ProcessingText = pw.fiw(1486982246);
						break;
					case PluginCore.RPC.BuildingStatusEnum.Failed:
						current.ProcessingText = pw.fiw(1486982152) + status.StatusDetail;
						break;
					default:
						current.ProcessingText = string.Empty;
						break;
					}
					// Only the two early stages keep polling. For example, ProcessingPreview
					// leaves Processing true and PreviewReady false, so the next tick calls gya
					// again; ProcessingFull, Failed or any other status marks the preview ready
					// and ends checks for this row.
					if (status.Status != PluginCore.RPC.BuildingStatusEnum.ProcessingModels && status.Status != PluginCore.RPC.BuildingStatusEnum.ProcessingPreview)
					{
						current.Processing = false;
						current.PreviewReady = true;
					}
				}
				catch (Exception ex)
				{
					// On a failed call the row is marked ready so it is not polled again, and the
					// error is shown in place of the spinner.
					current.Processing = false;
					current.ProcessingText = "There was an error checking the status of the model, " + ex.Message;
					current.PreviewReady = true;
				}
			};
			statusTimer.Start();
		}

		public arw GetViewModel()
		{
			return (arw)base.DataContext;
		}

		public void SetViewModel(arw viewModel)
		{
			base.DataContext = viewModel;
		}

		public List<wx> List
		{
			set
			{
				arw viewModel = GetViewModel();
				viewModel.Statuses = new ObservableCollection<wx>(value);
			}
		}
	}
}
