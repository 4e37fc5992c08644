using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using PluginCore.RPC;

namespace SetupWizard {
	public sealed class LinkSelectionPage : UserControl, IExportPage, IComponentConnector {
		public LinkSelectionPage()
		{
			InitializeComponent();
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				SetViewModel(new LinkSelectionViewModel());
				GetViewModel().AddReadyHandler(delegate(object sender, EventArgs args)
				{
					if (NextRequested != null)
					{
						NextRequested(sender, args);
					}
				});
				GetViewModel().NextEnabled = false;
				GetViewModel().CurrentViewEnabled = true;
			}
		}

		public ExportOptions Options
		{
			set
			{
				GetViewModel().Options2 = value;
			}
		}

		public string Title
		{
			get
			{
				return ResourceText.cxg(-417501647);
			}
		}

		public bool SkipPage
		{
			get
			{
				return !GetViewModel().Options2.mwg;
			}
		}

		public void LoadViewsAsync()
		{
			LinkSelectionPage.LinkSelectionViewModel viewModel = GetViewModel();
			viewModel.SelectionObjects = null;
			ThreadPool.QueueUserWorkItem(new WaitCallback(viewModel.LoadViewsWorker), Dispatcher);
		}

		public LinkSelectionPage.LinkSelectionViewModel GetViewModel()
		{
			return (LinkSelectionViewModel)DataContext;
		}

		public void SetViewModel(LinkSelectionPage.LinkSelectionViewModel viewModel)
		{
			DataContext = viewModel;
		}

		public event EventHandler NextRequested;

		public void AddButtonClickedHandler(RoutedEventHandler a)
		{
			buttonClicked = (RoutedEventHandler)Delegate.Combine(buttonClicked, a);
		}

		public void RemoveButtonClickedHandler(RoutedEventHandler a)
		{
			buttonClicked = (RoutedEventHandler)Delegate.Remove(buttonClicked, a);
		}

		public event ExportFinishedHandler SelectionChanged;

		private void OnButtonClick(object a, RoutedEventArgs b)
		{
			if (buttonClicked != null)
			{
				buttonClicked(a, b);
			}
		}

		public bool NextEnabled
		{
			get
			{
				return GetViewModel().NextEnabled;
			}
		}

		public void RaiseSelectionChanged()
		{
			if (SelectionChanged != null)
			{
				LinkSelectionViewModel.SelectionItem item = (GetViewModel().SelectedIndex > 0) ? GetViewModel().SelectionObjects[GetViewModel().SelectedIndex] : null;

				GetViewModel().Options2.mxq = ((item != null) ? item.ViewId : null);
				GetViewModel().Options2.mxr = ((item != null) ? item.Name : null);

				SelectionChanged();
			}
		}

		private RoutedEventHandler buttonClicked;

		private bool contentLoaded;

		public sealed class LinkSelectionViewModel : INotifyPropertyChanged {
			public LinkSelectionViewModel()
			{
			}

			private void OnPropertyChanged(string a)
			{
				if (propertyChanged != null) {
					propertyChanged(this, new PropertyChangedEventArgs(a));
				}
			}

			public event PropertyChangedEventHandler PropertyChanged {
				add {
					PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
					PropertyChangedEventHandler propertyChangedEventHandler2;
					do
					{
						propertyChangedEventHandler2 = propertyChangedEventHandler;
						PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
						propertyChangedEventHandler = Interlocked.CompareExchange(ref this.propertyChanged, value2, propertyChangedEventHandler2);
					}
					while (propertyChangedEventHandler != propertyChangedEventHandler2);
				}
				remove {
					PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
					PropertyChangedEventHandler propertyChangedEventHandler2;
					do
					{
						propertyChangedEventHandler2 = propertyChangedEventHandler;
						PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
						propertyChangedEventHandler = Interlocked.CompareExchange(ref this.propertyChanged, value2, propertyChangedEventHandler2);
					}
					while (propertyChangedEventHandler != propertyChangedEventHandler2);
				}
			}

			public void AddReadyHandler(EventHandler a)
			{
				ready = (EventHandler)Delegate.Combine(ready, a);
			}

			public void RemoveReadyHandler(EventHandler a)
			{
				ready = (EventHandler)Delegate.Remove(ready, a);
			}

			public bool NextEnabled {
				get {
					return nextEnabled;
				}
				set {
					if (nextEnabled == value) {
						return;
					}
					nextEnabled = value;
					OnPropertyChanged(ResourceText.cxg(-417497797));
					asyncOperation.Post(this.RaiseReady, null);
				}
			}

			public bool CurrentViewEnabled {
				get {
					return currentViewEnabled;
				}
				set {
					if (currentViewEnabled == value) {
						return;
					}
					currentViewEnabled = value;
					OnPropertyChanged(ResourceText.cxg(-417501560));
				}
			}

			public NotifyingCollection<SelectionItem> SelectionObjects {
				get {
					return selectionObjects;
				}
				set {
					if (selectionObjects == value) {
						return;
					}
					selectionObjects = value;
					OnPropertyChanged(ResourceText.cxg(-417501549));
				}
			}

			public bool FineWarningVisible {
				get {
					if (SelectedIndex > 0 && SelectionObjects != null)
					{
						return !SelectionObjects[SelectedIndex].IsFineDetail;
					}
					return false;
				}
			}

			public bool LinkWarningVisible {
				get {
					return linkWarningVisible;
				}
				set {
					if (value != linkWarningVisible) {
						linkWarningVisible = value;
						OnPropertyChanged(ResourceText.cxg(-417501448));
					}
				}
			}

			public int SelectedIndex {
				get {
					return selectedIndex;
				}
				set {
					if (selectedIndex == value) {
						return;
					}
					selectedIndex = value;
					NextEnabled = (SelectionObjects != null && selectedIndex >= 0);
					OnPropertyChanged(ResourceText.cxg(-417498221));
					OnPropertyChanged(ResourceText.cxg(-417501501));
				}
			}

			internal void LoadViewsWorker(object a)
			{
				ViewLoader loader = new ViewLoader();
				loader.ViewModel = this;
				loader.Items = new List<SelectionItem>();
				SelectionItem noneItem = new SelectionItem { Name = ResourceText.cxg(-417501654) };
				noneItem.ViewId = null;
				loader.Items.Add(noneItem);
				loader.MainUploadIndex = -1;
				loader.hashKey = Encoding.UTF8.GetBytes(Options2.mwd);
				loader.ActiveViewId = 0;
				((Dispatcher)a).Invoke(new System.Windows.Forms.MethodInvoker(loader.LoadViewItems), new object[0]);
			}

			internal static string GetMainUploadKey(ExportOptions value)
			{
				ViewIdMatcher matcher = new ViewIdMatcher();
				matcher.options = value;
				ViewBuildingModel viewBuildingModel = matcher.options.mxw().lig(matcher.options.mvv).Where(new Func<ViewBuildingModel, bool>(matcher.IsMainUploadView)).FirstOrDefault<ViewBuildingModel>();
				ViewFragment viewFragment = (viewBuildingModel != null) ? viewBuildingModel.MainUpload : null;

				if (viewFragment == null)
				{
					return null;
				}
				return ViewSelectionControl.StripAfterMarker(viewFragment.GeometrySelection);
			}

			private void RaiseReady(object a)
			{
				EventHandler eventHandler = ready;
				if (eventHandler != null)
				{
					eventHandler(null, null);
				}
			}

			public ExportOptions Options2;

			private bool nextEnabled;

			private bool currentViewEnabled;

			private NotifyingCollection<SelectionItem> selectionObjects;

			private PropertyChangedEventHandler propertyChanged;

			private EventHandler ready;

			public object Tag;

			private bool linkWarningVisible;

			private int selectedIndex;

			private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(null);

			internal sealed class ViewIdMatcher {
				public ExportOptions options;
				internal bool IsMainUploadView(ViewBuildingModel a)
				{
					return a.ID == this.options.mvx;
				}
			}

			public sealed class SelectionItem : INotifyPropertyChanged {
				public string Name {
					get {
						return name;
					}
					set {
						if (name == value) {
							return;
						}
						name = value;
						OnPropertyChanged(ResourceText.cxg(-417500585));
					}
				}

				private void OnPropertyChanged(string a)
				{
					if (propertyChanged != null) {
						propertyChanged(this, new PropertyChangedEventArgs(a));
					}
				}

				public event PropertyChangedEventHandler PropertyChanged {
					add {
						PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
						PropertyChangedEventHandler propertyChangedEventHandler2;
						do
						{
							propertyChangedEventHandler2 = propertyChangedEventHandler;
							PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
							propertyChangedEventHandler = Interlocked.CompareExchange(ref this.propertyChanged, value2, propertyChangedEventHandler2);
						}
						while (propertyChangedEventHandler != propertyChangedEventHandler2);
					}
					remove {
						PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
						PropertyChangedEventHandler propertyChangedEventHandler2;
						do
						{
							propertyChangedEventHandler2 = propertyChangedEventHandler;
							PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
							propertyChangedEventHandler = Interlocked.CompareExchange(ref this.propertyChanged, value2, propertyChangedEventHandler2);
						}
						while (propertyChangedEventHandler != propertyChangedEventHandler2);
					}
				}

				public bool IsFineDetail;

				public int? ViewId;

				public string UniqueId;

				private string name;

				private PropertyChangedEventHandler propertyChanged;
			}

			internal sealed class ViewLoader {
				internal void LoadViewItems()
				{
					ActiveViewId = ViewModel.Options2.mxv().ActiveView.Id.IntegerValue;

					foreach (View3D view3D in RevitViewHelper.hib(ViewModel.Options2.mxv())) {
						SelectionItem item = new SelectionItem { Name = view3D.Name };
						item.ViewId = new int?(view3D.Id.IntegerValue);
						item.UniqueId = view3D.UniqueId;
						item.IsFineDetail = (view3D.DetailLevel == ViewDetailLevel.Fine);

						if (item.ViewId == ActiveViewId) {
							item.Name = ResourceText.cxg(-417501529) + item.Name;
							Items.Insert(1, item);
							MainUploadIndex = 1;
							continue;
						}
						Items.Add(item);
					}

					ViewModel.LinkWarningVisible = (new FilteredElementCollector(ViewModel.Options2.mxv()).OfCategory(BuiltInCategory.OST_RvtLinks).OfClass(typeof(RevitLinkType)).Count<Element>() > 0);

					string a2 = LinkSelectionPage.LinkSelectionViewModel.GetMainUploadKey(ViewModel.Options2);

					for (int i = 1; i < Items.Count; i++) {
						if (MainUploadIndex == -1 && Items[i].Name == ResourceText.cxg(-417501513)) {
							MainUploadIndex = i;
						}
						if (Items[i].UniqueId == a2 || RevitViewHelper.hix(Items[i].UniqueId, hashKey) == a2) {
							MainUploadIndex = i;
						}
					}

					ViewModel.SelectionObjects = new NotifyingCollection<SelectionItem>(Items);
					ViewModel.SelectedIndex = MainUploadIndex;
				}

				public int ActiveViewId;

				public LinkSelectionViewModel ViewModel;

				public List<SelectionItem> Items;

				public int MainUploadIndex;

				public byte[] hashKey;
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (contentLoaded) {
				return;
			}
			contentLoaded = true;
			System.Windows.Application.LoadComponent(this, new Uri(ResourceText.cxg(-417501694), UriKind.Relative));
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int a, object b)
		{
			contentLoaded = true;
		}
	}
}
