/*
 * Hosts a file-browsing wizard page whose state lives in a DataModels view model stored as the
 * control's DataContext. The constructor creates that model, passes its state changes on to
 * DataRefreshed subscribers, and redraws the grid on the UI thread when the selection changes.
 * Options are read and written through the model, and SkipPage decides from them whether the page
 * is needed. InitializeData resets the list and combo boxes, restores the saved selected key from
 * the option settings, and then loads files on a pool thread. DefaultComboBox and SelectedKey are
 * static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace PririLor.Ui
{
	public sealed partial class FileBrowserPanel : UserControl, IMappingHost
	{
		public FileBrowserPanel()
		{
			this.InitializeComponent();
			// This must run before the handlers below are attached, because GetViewModel casts
			// DataContext. A null DataContext would make the next call throw.
			this.SetViewModel(new FileBrowserPanel.DataModels());
			this.GetViewModel().AddStateChanged(delegate(object a, EventArgs b)
			{
				// State changes reach DataRefreshed subscribers only when at least one is
				// attached. With none attached, they are dropped.
				if (this.refreshedHandlers != null)
				{
					this.refreshedHandlers(a, b);
				}
			});
			this.GetViewModel().AddSelectionChanged(delegate(object a, EventArgs b)
			{
				// Invoke runs RefreshGrid synchronously on the panel's dispatcher thread, so the
				// grid is only touched there even if the event is raised on another thread.
				this.Dispatcher.Invoke(new Action(this.RefreshGrid));
			});
		}

		public ExportOptions GetOptions()
		{
			return this.GetViewModel().Options;
		}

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
				return ResourceDecoder.GetString(1125793188);
			}
		}

		public bool NextEnabled
		{
			get
			{
				return this.GetViewModel().NextEnabled;
			}
		}

		public bool SkipPage
		{
			get
			{
				// The page is skipped when there is no project, or the project has no box page. It
				// is also skipped when there is no upload item other than Delete, no checked
				// mapped item, and no existing upload. For example, a single upload item whose
				// action is Delete, with nothing checked, gives true.
				return this.GetViewModel().Options.Project == null || !this.GetViewModel().Options.Project.HasBoxPage || (!this.GetViewModel().Options.UploadItems.Any((ExportOptions.MappedItem a) => a.Action != ExportOptions.MappedItem.ItemAction.Delete) && !this.GetViewModel().Options.MappedItems.Any((ExportOptions.MappedItem a) => a.IsChecked) && !this.GetViewModel().Options.IsExistingUpload);
			}
		}

		public FileBrowserPanel.DataModels GetViewModel()
		{
			// The cast throws InvalidCastException if DataContext holds any other type.
			return (FileBrowserPanel.DataModels)base.DataContext;
		}

		public void SetViewModel(FileBrowserPanel.DataModels a)
		{
			base.DataContext = a;
		}

		public event ExportRequestedHandler Changed
		{
			add
			{
				// Adding is lock-free. The combined delegate is published only if the field still
				// holds the snapshot it was built from; otherwise the loop retries with the value
				// another thread stored.
				ExportRequestedHandler handler = this.changedHandlers;
				for (;;)
				{
					ExportRequestedHandler handler2 = handler;
					ExportRequestedHandler handler3 = (ExportRequestedHandler)Delegate.Combine(handler2, value);
					handler = Interlocked.CompareExchange<ExportRequestedHandler>(ref this.changedHandlers, handler3, handler2);
					if (handler == handler2)
					{
						break;
					}
				}
			}
			remove
			{
				// Removal uses the same compare-and-retry loop as add, so concurrent subscribers
				// are not lost.
				ExportRequestedHandler handler = this.changedHandlers;
				for (;;)
				{
					ExportRequestedHandler handler2 = handler;
					ExportRequestedHandler handler3 = (ExportRequestedHandler)Delegate.Remove(handler2, value);
					handler = Interlocked.CompareExchange<ExportRequestedHandler>(ref this.changedHandlers, handler3, handler2);
					if (handler == handler2)
					{
						break;
					}
				}
			}
		}

		public event EventHandler DataRefreshed
		{
			add
			{
				EventHandler eventHandler = this.refreshedHandlers;
				for (;;)
				{
					EventHandler eventHandler2 = eventHandler;
					EventHandler eventHandler3 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.refreshedHandlers, eventHandler3, eventHandler2);
					if (eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler eventHandler = this.refreshedHandlers;
				for (;;)
				{
					EventHandler eventHandler2 = eventHandler;
					EventHandler eventHandler3 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.refreshedHandlers, eventHandler3, eventHandler2);
					if (eventHandler == eventHandler2)
					{
						break;
					}
				}
			}
		}

		public void InitializeData()
		{
			this.GetViewModel().Title2 = RevitFilters.GetFilterTitle(this.GetViewModel().Options.GetFilterName());
			this.GetViewModel().List = null;
			this.isLoaded = false;
			// The list is cleared before the shared default box is put back, so it never holds
			// stale boxes from an earlier load.
			this.comboBoxes.Clear();
			if (FileBrowserPanel.DefaultComboBox != null)
			{
				this.comboBoxes.Add(FileBrowserPanel.DefaultComboBox);
			}
			// The saved key replaces the static SelectedKey only when the settings contain it.
			// Otherwise the previous value is kept.
			if (this.GetOptions().Settings.ContainsKey(ResourceDecoder.GetString(1125793114)))
			{
				FileBrowserPanel.SelectedKey = this.GetOptions().Settings[ResourceDecoder.GetString(1125793114)];
			}
			// LoadFiles receives the panel's Dispatcher as its state argument and runs on a
			// thread-pool thread, so this method returns before loading finishes.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetViewModel().LoadFiles), this.Dispatcher);
		}

		private List<DataGridColumn> gridColumns;

		private bool isLoaded;

		public List<FileBrowserPanel.DataModels.BoxFileItem> MappingItems = new List<FileBrowserPanel.DataModels.BoxFileItem>();

		private List<ComboBox> comboBoxes = new List<ComboBox>();

		private bool isUpdating;

		public static ComboBox DefaultComboBox;

		private string filterText = string.Empty;

		public static string SelectedKey;

		private int pageIndex;

		private ExportRequestedHandler changedHandlers;

		private EventHandler refreshedHandlers;

		internal DataGrid ResultGrid;

		private bool isValid;

		private List<ComboBox> pendingComboBoxes = new List<ComboBox>();
	}
}
