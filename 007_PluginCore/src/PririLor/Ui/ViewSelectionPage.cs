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

namespace PririLor.Ui
{
  public sealed class ViewSelectionPage : UserControl, IWizardPage, IComponentConnector
  {
    private RoutedEventHandler clickHandler;
    private bool contentLoaded;

    public ViewSelectionPage()
    {
      this.InitializeComponent();
      if (DesignerProperties.GetIsInDesignMode((DependencyObject) this))
        return;
      this.SetModel(new ViewSelectionPage.ViewSelectionModel());
      this.GetModel().AddNextEnabledChanged((EventHandler) ((sender, e) =>
      {
        if (this.StateChanged == null)
          return;
        this.StateChanged(sender, e);
      }));
      this.GetModel().NextEnabled = false;
      this.GetModel().CurrentViewEnabled = true;
    }

    public dje_q6PHHXP98U842XGF7MHEJT97T7WYPARDU27M6ZPGYCY2W3MA37W2EYDRT7JXZVKYBT33WH4EUYTHHFK9BFDJTP43EQMHUHLLX5HV4Y82_ejd Options
    {
      set => this.GetModel().Options = value;
    }

    public string Title => ResourceDecoder.GetString(1125788747);

    public bool SkipPage => !this.GetModel().Options.mco;

    public void CommitPage()
    {
      this.GetModel().SelectionObjects = (NotifyingCollection<ViewSelectionPage.ViewSelectionModel.ViewItem>) null;
      System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetModel().LoadViews), (object) this.Dispatcher);
    }

    public ViewSelectionModel GetModel() => (ViewSelectionModel) this.DataContext;

    public void SetModel(ViewSelectionModel model) => this.DataContext = (object) model;

    public event EventHandler StateChanged;

    public void AddClickHandler(RoutedEventHandler handler)
    {
      RoutedEventHandler current = this.clickHandler;
      RoutedEventHandler previous;
      do
      {
        previous = current;
        current = Interlocked.CompareExchange<RoutedEventHandler>(ref this.clickHandler, (RoutedEventHandler) Delegate.Combine((Delegate) previous, (Delegate) handler), previous);
      }
      while (current != previous);
    }

    public void RemoveClickHandler(RoutedEventHandler handler)
    {
      RoutedEventHandler current = this.clickHandler;
      RoutedEventHandler previous;
      do
      {
        previous = current;
        current = Interlocked.CompareExchange<RoutedEventHandler>(ref this.clickHandler, (RoutedEventHandler) Delegate.Remove((Delegate) previous, (Delegate) handler), previous);
      }
      while (current != previous);
    }

    public event CompletionHandler ExportRequested;

    private void OnClick(object sender, RoutedEventArgs e)
    {
      if (this.clickHandler == null)
        return;
      this.clickHandler(sender, e);
    }

    public bool NextEnabled => this.GetModel().NextEnabled;

    public void ShowPage()
    {
      if (this.ExportRequested == null)
        return;
      ViewSelectionModel.ViewItem selected = this.GetModel().SelectedIndex > 0 ? this.GetModel().SelectionObjects[this.GetModel().SelectedIndex] : (ViewSelectionModel.ViewItem) null;
      dje_q6PHHXP98U842XGF7MHEJT97T7WYPARDU27M6ZPGYCY2W3MA37W2EYDRT7JXZVKYBT33WH4EUYTHHFK9BFDJTP43EQMHUHLLX5HV4Y82_ejd options = this.GetModel().Options;
      int? viewId;
      if (selected != null)
      {
        viewId = selected.ViewId;
      }
      else
      {
        int? noViewId = new int?();
        viewId = noViewId;
      }
      options.mdy = viewId;
      this.GetModel().Options.mdz = selected?.Name;
      this.ExportRequested();
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (this.contentLoaded)
        return;
      this.contentLoaded = true;
      Application.LoadComponent((object) this, new Uri(ResourceDecoder.GetString(1125788792), UriKind.Relative));
    }

    [DebuggerNonUserCode]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    void IComponentConnector.Connect(int connectionId, object target) => this.contentLoaded = true;

    public sealed class ViewSelectionModel : INotifyPropertyChanged
    {
      public dje_q6PHHXP98U842XGF7MHEJT97T7WYPARDU27M6ZPGYCY2W3MA37W2EYDRT7JXZVKYBT33WH4EUYTHHFK9BFDJTP43EQMHUHLLX5HV4Y82_ejd Options;
      private bool nextEnabled;
      private bool currentViewEnabled;
      private NotifyingCollection<ViewSelectionPage.ViewSelectionModel.ViewItem> selectionObjects;
      private EventHandler nextEnabledChanged;
      public object Tag;
      private bool linkWarningVisible;
      private int selectedIndex;
      private AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation((object) null);

      private void OnPropertyChanged(string propertyName)
      {
        if (this.PropertyChanged == null)
          return;
        this.PropertyChanged((object) this, new PropertyChangedEventArgs(propertyName));
      }

      public event PropertyChangedEventHandler PropertyChanged;

      public void AddNextEnabledChanged(EventHandler handler)
      {
        EventHandler current = this.nextEnabledChanged;
        EventHandler previous;
        do
        {
          previous = current;
          current = Interlocked.CompareExchange<EventHandler>(ref this.nextEnabledChanged, (EventHandler) Delegate.Combine((Delegate) previous, (Delegate) handler), previous);
        }
        while (current != previous);
      }

      public void RemoveNextEnabledChanged(EventHandler handler)
      {
        EventHandler current = this.nextEnabledChanged;
        EventHandler previous;
        do
        {
          previous = current;
          current = Interlocked.CompareExchange<EventHandler>(ref this.nextEnabledChanged, (EventHandler) Delegate.Remove((Delegate) previous, (Delegate) handler), previous);
        }
        while (current != previous);
      }

      public bool NextEnabled
      {
        get => this.nextEnabled;
        set
        {
          if (this.nextEnabled == value)
            return;
          this.nextEnabled = value;
          this.OnPropertyChanged(ResourceDecoder.GetString(1125793601));
          this.asyncOperation.Post(new SendOrPostCallback(this.RaiseNextEnabledChanged), (object) null);
        }
      }

      public bool CurrentViewEnabled
      {
        get => this.currentViewEnabled;
        set
        {
          if (this.currentViewEnabled == value)
            return;
          this.currentViewEnabled = value;
          this.OnPropertyChanged(ResourceDecoder.GetString(1125788914));
        }
      }

      public NotifyingCollection<ViewSelectionPage.ViewSelectionModel.ViewItem> SelectionObjects
      {
        get => this.selectionObjects;
        set
        {
          if (this.selectionObjects == value)
            return;
          this.selectionObjects = value;
          this.OnPropertyChanged(ResourceDecoder.GetString(1125788905));
        }
      }

      public bool FineWarningVisible
      {
        get
        {
          if (this.SelectedIndex > 0 && this.SelectionObjects != null)
            return !this.SelectionObjects[this.SelectedIndex].IsFine;
          return false;
        }
      }

      public bool LinkWarningVisible
      {
        get => this.linkWarningVisible;
        set
        {
          if (value == this.linkWarningVisible)
            return;
          this.linkWarningVisible = value;
          this.OnPropertyChanged(ResourceDecoder.GetString(1125788802));
        }
      }

      public int SelectedIndex
      {
        get => this.selectedIndex;
        set
        {
          if (this.selectedIndex == value)
            return;
          this.selectedIndex = value;
          this.NextEnabled = this.SelectionObjects != null && this.selectedIndex >= 0;
          this.OnPropertyChanged(ResourceDecoder.GetString(1125792233));
          this.OnPropertyChanged(ResourceDecoder.GetString(1125788857));
        }
      }

      internal void LoadViews(object state)
      {
        Dispatcher dispatcher = (Dispatcher) state;
        int viewID = 0;
        List<ViewSelectionPage.ViewSelectionModel.ViewItem> items = new List<ViewSelectionPage.ViewSelectionModel.ViewItem>();
        items.Add(new ViewSelectionPage.ViewSelectionModel.ViewItem()
        {
          Name = ResourceDecoder.GetString(1125788752),
          ViewId = new int?()
        });
        int selected = -1;
        byte[] bytes = Encoding.UTF8.GetBytes(this.Options.mcl);
        dispatcher.Invoke((Delegate) new System.Windows.Forms.MethodInvoker(() =>
        {
          viewID = ((Autodesk.Revit.DB.Element) this.Options.med().ActiveView).Id.IntegerValue;
          foreach (Autodesk.Revit.DB.View3D view3D in DocumentHelpers.dcy(this.Options.med()))
          {
            Autodesk.Revit.DB.View view = (Autodesk.Revit.DB.View) view3D;
            ViewSelectionPage.ViewSelectionModel.ViewItem item = new ViewSelectionPage.ViewSelectionModel.ViewItem();
            item.Name = ((Autodesk.Revit.DB.Element) view).Name;
            item.ViewId = new int?(((Autodesk.Revit.DB.Element) view).Id.IntegerValue);
            item.UniqueId = ((Autodesk.Revit.DB.Element) view).UniqueId;
            item.IsFine = view.DetailLevel == Autodesk.Revit.DB.ViewDetailLevel.Fine;
            if (item.ViewId.GetValueOrDefault() == viewID & item.ViewId.HasValue)
            {
              item.Name = ResourceDecoder.GetString(1125788893) + item.Name;
              items.Insert(1, item);
              selected = 1;
            }
            else
              items.Add(item);
          }
          this.LinkWarningVisible = new Autodesk.Revit.DB.FilteredElementCollector(this.Options.med()).OfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_RvtLinks).OfClass(typeof (Autodesk.Revit.DB.RevitLinkType)).Count<Autodesk.Revit.DB.Element>() > 0;
          string storedViewId = ViewSelectionPage.ViewSelectionModel.GetStoredViewId(this.Options);
          for (int index = 1; index < items.Count; ++index)
          {
            if (selected == -1 && items[index].Name == ResourceDecoder.GetString(1125788877))
              selected = index;
            if (items[index].UniqueId == storedViewId || DocumentHelpers.ddl(items[index].UniqueId, bytes) == storedViewId)
              selected = index;
          }
          this.SelectionObjects = new NotifyingCollection<ViewSelectionPage.ViewSelectionModel.ViewItem>(items);
          this.SelectedIndex = selected;
        }));
      }

      internal static string GetStoredViewId(dje_q6PHHXP98U842XGF7MHEJT97T7WYPARDU27M6ZPGYCY2W3MA37W2EYDRT7JXZVKYBT33WH4EUYTHHFK9BFDJTP43EQMHUHLLX5HV4Y82_ejd options)
      {
        PluginCore.RPC.ViewFragment viewFragment = ((IEnumerable<PluginCore.RPC.ViewBuildingModel>) options.mee().guf(options.mcd)).Where<PluginCore.RPC.ViewBuildingModel>((Func<PluginCore.RPC.ViewBuildingModel, bool>) (model => model.ID == options.mcf)).FirstOrDefault<PluginCore.RPC.ViewBuildingModel>()?.MainUpload;
        return viewFragment == null ? (string) null : ExportSheetsControl.TrimAtDelimiter(viewFragment.GeometrySelection);
      }

      private void RaiseNextEnabledChanged(object state)
      {
        if (this.nextEnabledChanged == null)
          return;
        this.nextEnabledChanged((object) null, (EventArgs) null);
      }

      public sealed class ViewItem : INotifyPropertyChanged
      {
        private string name;
        public bool IsFine;
        public int? ViewId;
        public string UniqueId;

        public string Name
        {
          get => this.name;
          set
          {
            if (this.name == value)
              return;
            this.name = value;
            this.OnPropertyChanged(ResourceDecoder.GetString(1125789741));
          }
        }

        private void OnPropertyChanged(string propertyName)
        {
          if (this.PropertyChanged == null)
            return;
          this.PropertyChanged((object) this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
      }
    }
  }
}
