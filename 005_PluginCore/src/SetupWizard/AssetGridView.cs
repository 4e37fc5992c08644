/*
 * A WPF wizard page that binds a ColumnViewModel as its DataContext and exposes that model's
 * options, Next state and navigation to the wizard through IWizardPage. The constructor installs
 * the view model first because every other member reaches it by casting DataContext. Navigated
 * events raised by the view model are re-raised to this page's own subscribers. RefreshPage resets
 * per-visit state and then hands the view model's UploadFiles to the thread pool. Static combo box
 * and selection fields are shared by every instance of the page.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Newtonsoft.Json;

namespace SetupWizard
{
	public sealed partial class AssetGridView : UserControl, IWizardPage, IComponentConnector, IStyleConnector
	{
		public AssetGridView()
		{
			InitializeComponent();
			// The view model must be set before the subscriptions below, since GetViewModel reads
			// it back from DataContext.
			this.SetViewModel(new AssetGridView.ColumnViewModel());
			this.GetViewModel().Navigated += delegate(object sender, EventArgs e)
			{
				// Copying the delegate to a local keeps a concurrent unsubscribe from turning it
				// null between the check and the call.
				EventHandler eventHandler = this.navigatedHandler;
				if (eventHandler != null)
				{
					eventHandler(sender, e);
				}
			};
			this.GetViewModel().RefreshRequested += this.RefreshOnDispatcher;
		}

		public ExportOptions GetOptions()
		{
			return this.GetViewModel().Options;
		}

		/// <summary>
		/// Write-only; callers read the same object back through GetOptions.
		/// </summary>
		public ExportOptions Options
		{
			set
			{
				this.GetViewModel().Options = value;
			}
		}

		public string Title
		{
			get
			{
				return StringTable.Get(-417497122);
			}
		}

		public bool NextEnabled
		{
			get
			{
				return this.GetViewModel().NextEnabled;
			}
		}

		/// <summary>
		/// The page is skipped when Target is null or lacks HasBoxPage. Otherwise it is skipped
		/// only if Items and LinkedItems hold nothing but Delete actions and AlwaysShow is false.
		/// For example, Items = [Delete], LinkedItems empty and AlwaysShow false gives true; one
		/// non-Delete item gives false.
		/// </summary>
		public bool SkipPage
		{
			get
			{
				if (this.GetViewModel().Options.Target != null && this.GetViewModel().Options.Target.HasBoxPage)
				{
					if (!this.GetViewModel().Options.Items.Any(item => item.Action != ExportOptions.ItemKey.ItemAction.Delete) && !this.GetViewModel().Options.LinkedItems.Any(item => item.Action != ExportOptions.ItemKey.ItemAction.Delete))
					{
						return !this.GetViewModel().Options.AlwaysShow;
					}
					return false;
				}
				return true;
			}
		}

		public AssetGridView.ColumnViewModel GetViewModel()
		{
			// A direct cast, so a DataContext of another type throws InvalidCastException and a
			// null one returns null.
			return (AssetGridView.ColumnViewModel)base.DataContext;
		}

		public void SetViewModel(AssetGridView.ColumnViewModel viewModel)
		{
			base.DataContext = viewModel;
		}

		public event VoidCallback PageChanged
		{
			add
			{
				// A lock-free add: if another thread changes completionCallback between the read
				// and CompareExchange, the loop retries with the newer value.
				VoidCallback callback = this.completionCallback;
				VoidCallback previous;
				do
				{
					previous = callback;
					VoidCallback combined = (VoidCallback)Delegate.Combine(previous, value);
					callback = Interlocked.CompareExchange<VoidCallback>(ref this.completionCallback, combined, previous);
				}
				while (callback != previous);
			}
			remove
			{
				VoidCallback callback = this.completionCallback;
				VoidCallback previous;
				do
				{
					previous = callback;
					VoidCallback remaining = (VoidCallback)Delegate.Remove(previous, value);
					callback = Interlocked.CompareExchange<VoidCallback>(ref this.completionCallback, remaining, previous);
				}
				while (callback != previous);
			}
		}

		public event EventHandler Navigated
		{
			add
			{
				// Same compare-and-swap retry pattern as PageChanged, applied to navigatedHandler.
				EventHandler eventHandler = this.navigatedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.navigatedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.navigatedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.navigatedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public void RefreshPage()
		{
			this.GetViewModel().FilterText = ExportJob.GetSheetFileName(this.GetViewModel().Options.GetDocument());
			this.GetViewModel().List = null;
			this.confirmOverwrite = false;
			// The list is rebuilt from scratch on each refresh, holding the shared DefaultComboBox
			// only when one has been set.
			this.comboBoxes.Clear();
			if (AssetGridView.DefaultComboBox != null)
			{
				this.comboBoxes.Add(AssetGridView.DefaultComboBox);
			}
			// Overwrites the static SelectedValue only when the saved values contain the key, so
			// otherwise the previous value persists across instances.
			if (this.GetOptions().SavedValues.ContainsKey(StringTable.Get(-417497312)))
			{
				AssetGridView.SelectedValue = this.GetOptions().SavedValues[StringTable.Get(-417497312)];
			}
			// The control's Dispatcher is passed as the work item's state to UploadFiles, which
			// runs on a thread-pool thread.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().UploadFiles), base.Dispatcher);
		}

		private List<DataGridColumn> generatedColumns;

		private bool confirmOverwrite;

		private bool suppressSelectionChange;

		public List<AssetGridView.ColumnViewModel.BoxFileViewModel> SelectedRows = new List<AssetGridView.ColumnViewModel.BoxFileViewModel>();

		private List<ComboBox> comboBoxes = new List<ComboBox>();

		private string pendingWarning = string.Empty;

		public static ComboBox DefaultComboBox;

		public static string SelectedValue;

		private int errorCount = 0;

		private VoidCallback completionCallback;

		private EventHandler navigatedHandler;

		private List<ComboBox> pendingComboBoxes = new List<ComboBox>();

		internal DataGrid ColumnGrid;

		private bool isInitialized;
	}
}
