using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace BoxUpload
{
	public sealed partial class ViewSelectionControl : UserControl, IPackageSelectorView
	{
		private EventHandler nextRequested;

		private RoutedEventHandler actionHandlers;

		private SelectionChangedHandler selectionChanged;

		public ViewSelectionControl()
		{
			InitializeComponent();
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				SetViewModel(new SelectionModel());
				GetViewModel().AddViewChangedHandler(OnViewModelChanged);
				GetViewModel().NextEnabled = false;
				GetViewModel().CurrentViewEnabled = true;
			}
		}

		public UploadSession Options
		{
			set
			{
				GetViewModel().options = value;
			}
		}

		public string Title => "Residências Melhor com Você";

		public bool SkipPage => !GetViewModel().options.ShouldUpload;

		public void QueueViewLoad()
		{
			GetViewModel().SelectionObjects = null;
			ThreadPool.QueueUserWorkItem(GetViewModel().LoadViews, base.Dispatcher);
		}

		void IWizardPage.Activate()
		{
			RaiseSelectionChanged();
		}

		void IWizardPage.Deactivate()
		{
			QueueViewLoad();
		}

		public SelectionModel GetViewModel()
		{
			return (SelectionModel)base.DataContext;
		}

		public void SetViewModel(SelectionModel viewModel)
		{
			base.DataContext = viewModel;
		}

		public event EventHandler NextRequested
		{
			add
			{
				EventHandler current = nextRequested;
				EventHandler previous;
				do
				{
					previous = current;
					EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref nextRequested, combined, previous);
				}
				while (current != previous);
			}
			remove
			{
				EventHandler current = nextRequested;
				EventHandler previous;
				do
				{
					previous = current;
					EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref nextRequested, remaining, previous);
				}
				while (current != previous);
			}
		}

		public void AddActionHandler(RoutedEventHandler handler)
		{
			RoutedEventHandler current = actionHandlers;
			RoutedEventHandler previous;
			do
			{
				previous = current;
				RoutedEventHandler combined = (RoutedEventHandler)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange(ref actionHandlers, combined, previous);
			}
			while (current != previous);
		}

		public void RemoveActionHandler(RoutedEventHandler handler)
		{
			RoutedEventHandler current = actionHandlers;
			RoutedEventHandler previous;
			do
			{
				previous = current;
				RoutedEventHandler remaining = (RoutedEventHandler)Delegate.Remove(previous, handler);
				current = Interlocked.CompareExchange(ref actionHandlers, remaining, previous);
			}
			while (current != previous);
		}

		public event SelectionChangedHandler SelectionChanged
		{
			add
			{
				SelectionChangedHandler current = selectionChanged;
				SelectionChangedHandler previous;
				do
				{
					previous = current;
					SelectionChangedHandler combined = (SelectionChangedHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref selectionChanged, combined, previous);
				}
				while (current != previous);
			}
			remove
			{
				SelectionChangedHandler current = selectionChanged;
				SelectionChangedHandler previous;
				do
				{
					previous = current;
					SelectionChangedHandler remaining = (SelectionChangedHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref selectionChanged, remaining, previous);
				}
				while (current != previous);
			}
		}

		private void OnViewModelChanged(object sender, EventArgs e)
		{
			if (this.nextRequested != null)
			{
				this.nextRequested(sender, e);
			}
		}

		private void OnActionClicked(object sender, RoutedEventArgs e)
		{
			if (this.actionHandlers != null)
			{
				this.actionHandlers(sender, e);
			}
		}

		public bool NextEnabled => GetViewModel().NextEnabled;

		public void RaiseSelectionChanged()
		{
			if (selectionChanged != null)
			{
				SelectionModel.ViewItem selected = ((GetViewModel().SelectedIndex > 0) ? GetViewModel().SelectionObjects[GetViewModel().SelectedIndex] : null);
				UploadSession session = GetViewModel().options;
				session.TargetId = selected?.ElementId;
				GetViewModel().options.Checksum = selected?.Name;
				selectionChanged();
			}
		}

		public sealed class SelectionModel : INotifyPropertyChanged
		{
			public UploadSession options;

			private bool nextEnabled;

			private bool currentViewEnabled;

			private NotifyingCollection<ViewItem> selectionObjects;

			private PropertyChangedEventHandler propertyChanged;

			private EventHandler viewChanged;

			public object tag;

			private bool linkWarningVisible;

			private int selectedIndex;

			private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

			private void OnPropertyChanged(string propertyName)
			{
				if (this.propertyChanged != null)
				{
					this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}

			public event PropertyChangedEventHandler PropertyChanged
			{
				add
				{
					PropertyChangedEventHandler current = this.propertyChanged;
					PropertyChangedEventHandler previous;
					do
					{
						previous = current;
						PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
						current = Interlocked.CompareExchange(ref this.propertyChanged, combined, previous);
					}
					while (current != previous);
				}
				remove
				{
					PropertyChangedEventHandler current = this.propertyChanged;
					PropertyChangedEventHandler previous;
					do
					{
						previous = current;
						PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
						current = Interlocked.CompareExchange(ref this.propertyChanged, remaining, previous);
					}
					while (current != previous);
				}
			}

			public void AddViewChangedHandler(EventHandler handler)
			{
				EventHandler current = viewChanged;
				EventHandler previous;
				do
				{
					previous = current;
					EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
					current = Interlocked.CompareExchange(ref viewChanged, combined, previous);
				}
				while (current != previous);
			}

			public void RemoveViewChangedHandler(EventHandler handler)
			{
				EventHandler current = viewChanged;
				EventHandler previous;
				do
				{
					previous = current;
					EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
					current = Interlocked.CompareExchange(ref viewChanged, remaining, previous);
				}
				while (current != previous);
			}

			public bool NextEnabled
			{
				get
				{
					return nextEnabled;
				}
				set
				{
					if (nextEnabled != value)
					{
						nextEnabled = value;
						OnPropertyChanged("NextEnabled");
						asyncOperation.Post(RaiseViewChanged, null);
					}
				}
			}

			public bool CurrentViewEnabled
			{
				get
				{
					return currentViewEnabled;
				}
				set
				{
					if (currentViewEnabled != value)
					{
						currentViewEnabled = value;
						OnPropertyChanged("CurrentViewEnabled");
					}
				}
			}

			public NotifyingCollection<ViewItem> SelectionObjects
			{
				get
				{
					return selectionObjects;
				}
				set
				{
					if (selectionObjects != value)
					{
						selectionObjects = value;
						OnPropertyChanged("SelectionObjects");
					}
				}
			}

			public bool FineWarningVisible
			{
				get
				{
					if (SelectedIndex > 0 && SelectionObjects != null)
					{
						return !SelectionObjects[SelectedIndex].IsFineDetail;
					}
					return false;
				}
			}

			public bool LinkWarningVisible
			{
				get
				{
					return linkWarningVisible;
				}
				set
				{
					if (value != linkWarningVisible)
					{
						linkWarningVisible = value;
						OnPropertyChanged("LinkWarningVisible");
					}
				}
			}

			public int SelectedIndex
			{
				get
				{
					return selectedIndex;
				}
				set
				{
					if (selectedIndex != value)
					{
						selectedIndex = value;
						NextEnabled = SelectionObjects != null && selectedIndex >= 0;
						OnPropertyChanged("DataFormat");
						OnPropertyChanged("SelectedIndex");
						OnPropertyChanged("FineWarningVisible");
					}
				}
			}

			internal void LoadViews(object state)
			{
				ViewLoader loader = new ViewLoader();
				loader.owner = this;
				loader.items = new List<ViewItem>();
				List<ViewItem> items = loader.items;
				ViewItem defaultItem = new ViewItem
				{
					Name = "Padrão"
				};
				defaultItem.ElementId = null;
				items.Add(defaultItem);
				loader.matchedIndex = -1;
				loader.keyBytes = Encoding.UTF8.GetBytes(options.DisplayName);
				loader.activeViewId = 0;
				Dispatcher dispatcher = (Dispatcher)state;
				System.Windows.Forms.MethodInvoker method = loader.CollectViews;
				dispatcher.Invoke(method);
			}

			internal static string GetMainUploadGeometry(UploadSession session)
			{
				ViewIdFilter filter = new ViewIdFilter();
				filter.options = session;
				PluginCore.RPC.ViewBuildingModel source = (from model in filter.options.BuildContext().GetBuildingModels(filter.options.ElementTotal)
					where filter.MatchesViewId(model)
					select model).FirstOrDefault();
				PluginCore.RPC.ViewFragment viewFragment = source?.MainUpload;
				if (viewFragment == null)
				{
					return null;
				}
				return GeometryHelper.TrimAtDelimiter(viewFragment.GeometrySelection);
			}

			private void RaiseViewChanged(object state)
			{
				if (this.viewChanged != null)
				{
					this.viewChanged(null, null);
				}
			}

			public sealed class ViewItem : INotifyPropertyChanged
			{
				private string name;

				public bool IsFineDetail;

				public int? ElementId;

				public string UniqueId;

				private PropertyChangedEventHandler propertyChanged;

				public string Name
				{
					get
					{
						return name;
					}
					set
					{
						if (!(name == value))
						{
							name = value;
							OnPropertyChanged("Name");
						}
					}
				}

				private void OnPropertyChanged(string propertyName)
				{
					if (this.propertyChanged != null)
					{
						this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
					}
				}

				public event PropertyChangedEventHandler PropertyChanged
				{
					add
					{
						PropertyChangedEventHandler current = this.propertyChanged;
						PropertyChangedEventHandler previous;
						do
						{
							previous = current;
							PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
							current = Interlocked.CompareExchange(ref this.propertyChanged, combined, previous);
						}
						while (current != previous);
					}
					remove
					{
						PropertyChangedEventHandler current = this.propertyChanged;
						PropertyChangedEventHandler previous;
						do
						{
							previous = current;
							PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
							current = Interlocked.CompareExchange(ref this.propertyChanged, remaining, previous);
						}
						while (current != previous);
					}
				}
			}

			internal sealed class ViewIdFilter
			{
				public UploadSession options;

				internal bool MatchesViewId(PluginCore.RPC.ViewBuildingModel model)
				{
					return model.ID == options.FamilyCount;
				}
			}

			internal sealed class ViewLoader
			{
				public int activeViewId;

				public SelectionModel owner;

				public List<ViewItem> items;

				public int matchedIndex;

				public byte[] keyBytes;

				internal void CollectViews()
				{
					activeViewId = owner.options.GetDocument().ActiveView.Id.IntegerValue;
					foreach (Autodesk.Revit.DB.View3D view in RevitDocumentHelpers.Get3DViews(owner.options.GetDocument()))
					{
						ViewItem item = new ViewItem
						{
							Name = view.Name
						};
						item.ElementId = view.Id.IntegerValue;
						item.UniqueId = view.UniqueId;
						item.IsFineDetail = view.DetailLevel == Autodesk.Revit.DB.ViewDetailLevel.Fine;
						int? elementId = item.ElementId;
						if (elementId.GetValueOrDefault() == activeViewId && elementId.HasValue)
						{
							item.Name = "[Ativo] " + item.Name;
							items.Insert(1, item);
							matchedIndex = 1;
						}
						else
						{
							items.Add(item);
						}
					}
					owner.LinkWarningVisible = new Autodesk.Revit.DB.FilteredElementCollector(owner.options.GetDocument()).OfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_RvtLinks).OfClass(typeof(Autodesk.Revit.DB.RevitLinkType)).Count() > 0;
					string mainGeometry = GetMainUploadGeometry(owner.options);
					for (int i = 1; i < items.Count; i++)
					{
						if (matchedIndex == -1 && items[i].Name == "[Ativo]")
						{
							matchedIndex = i;
						}
						if (items[i].UniqueId == mainGeometry || RevitDocumentHelpers.HashWithSalt(items[i].UniqueId, keyBytes) == mainGeometry)
						{
							matchedIndex = i;
						}
					}
					owner.SelectionObjects = new NotifyingCollection<ViewItem>(items);
					owner.SelectedIndex = matchedIndex;
				}
			}
		}
	}
}
