/*
 * Lets the user pair each system attribute fetched through the session's path template with a
 * parameter name read from the first room of the Revit document, then copies the chosen pairs into
 * the session's ExtraHeaders. The view model lives in the control's DataContext and holds the
 * UploadSession, which must be assigned before any load, SkipPage or BuildMappings call.
 * Deactivate queues RunLoadWorker on the thread pool, which marshals the work onto the control's
 * dispatcher and toggles NextEnabled around it. Each NextEnabled change is posted to the view
 * model's handlers and forwarded to the page's NextEnabledChanged subscribers. Activate calls
 * BuildMappings, which fills ExtraHeaders and raises MappingCompleted.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PluginCore.RPC;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.ComponentModel;
using PluginCore;

namespace BoxUpload
{

  public sealed partial class RoomMappingView : UserControl, IWizardPage
  {

    public sealed class MappingViewModel : INotifyPropertyChanged
    {
      /// <summary>
      /// One row per system attribute; each load replaces the whole collection instead of editing
      /// it.
      /// </summary>
      private NotifyingCollection<ParameterMapping> _calbedexList;

      public UploadSession Options;

      private EventHandler _nextEnabledChanged;
      private bool _nextEnabled;
      /// <summary>
      /// Created with the view model, so it captures the SynchronizationContext current at that
      /// moment, and Post later runs handlers on that context even when NextEnabled is set from a
      /// pool thread.
      /// </summary>
      private AsyncOperation _asyncOperation = AsyncOperationManager.CreateOperation(null);

      public NotifyingCollection<ParameterMapping> CalbedexList
      {
        get { return _calbedexList; }
        set
        {
          _calbedexList = value;
          // The notification makes the bound grid pick up the new collection the load assigns.
          OnPropertyChanged(nameof(CalbedexList));
        }
      }

      private void OnPropertyChanged(string a)
      {
        // Copying to a local keeps a handler removed on another thread from turning the field null
        // between the check and the call.
        PropertyChangedEventHandler e = this.PropertyChanged;
        if (e != null)
        {
          e(this, new PropertyChangedEventArgs(a));
        }
      }

      public event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// Setting this writes through to the session, so Options must be assigned first or a
      /// NullReferenceException follows.
      /// </summary>
      public bool FmUpdateAreas
      {
        get { return Options.ShouldNotify; }
        set
        {
          Options.ShouldNotify = value;
          OnPropertyChanged(nameof(FmUpdateAreas));
          // A second notification goes out for a property whose name comes from StringResolver.
          OnPropertyChanged(StringResolver.Decode(344064770));
        }
      }

      public void AddCanExecuteChanged(EventHandler a)
      {
        // Lock-free add: if another thread swaps the delegate between the read and the
        // CompareExchange, the loop rereads and combines again. For example, with A stored and B
        // and C added at once, one exchange fails, rereads A+C and stores A+C+B.
        EventHandler current = _nextEnabledChanged;
        EventHandler previous;
        do
        {
          previous = current;
          EventHandler combined = (EventHandler)Delegate.Combine(previous, a);
          current = Interlocked.CompareExchange(ref _nextEnabledChanged, combined, previous);
        }
        while ((object)current != previous);
      }

      public void RemoveCanExecuteChanged(EventHandler a)
      {
        EventHandler current = _nextEnabledChanged;
        EventHandler previous;
        do
        {
          previous = current;
          EventHandler remaining = (EventHandler)Delegate.Remove(previous, a);
          current = Interlocked.CompareExchange(ref _nextEnabledChanged, remaining, previous);
        }
        while ((object)current != previous);
      }

      public bool NextEnabled
      {
        get { return _nextEnabled; }
        set
        {
          // Setting an equal value raises nothing, so a first load (false to false, then true)
          // notifies once, while a reload after a success notifies twice.
          if (_nextEnabled == value) { return; }
          _nextEnabled = value;
          OnPropertyChanged(nameof(NextEnabled));
          // Post is asynchronous, so handlers run later with a null sender and null args, which
          // the page forwards unchanged.
          _asyncOperation.Post(a_po => {
            if (_nextEnabledChanged != null)
            {
              _nextEnabledChanged(null, null);
            }
          }, null);
          
        }
      }

      /// <summary>
      /// This runs on a thread-pool thread, but the work is marshalled onto the UI dispatcher with
      /// a synchronous Invoke. NextEnabled is therefore false for the whole load and turns true
      /// only after the dispatcher has finished without an exception.
      /// </summary>
      public void RunLoadWorker(object a_dispatcher)
      {
        NextEnabled = false;
        try
        {
          ((Dispatcher)a_dispatcher).Invoke(new System.Windows.Forms.MethodInvoker(() =>
          {
            // This local shadows the field, so the lambda reads the session once.
            var Options = this.Options;

            // Starting from an empty list means a failed fetch of saved mappings only skips
            // restoring choices; the empty catch swallows any exception there.
            List<RevitFmRoomMapping> propMap = new List<RevitFmRoomMapping>();

            try
            {
              propMap = Options.BuildPathTemplate().GetRoomMappings(Options.ViewCount);
            }
            catch (Exception) { }

            RoomExporter helper = new RoomExporter();
            // ExtraFields is overwritten with the room and level pairs on every load.
            Options.ExtraFields = helper.GetRoomLevelPairs(Options.GetDocument()).ToList();
            var revitParams = helper.GetFirstRoomParameters(Options.GetDocument()).Select(a => a.Definition.Name).ToList();
            // The empty entry gives each combo a blank choice; Combo_OnSelectionChanged turns it
            // into null, and BuildMappings skips null rows.
            revitParams.Add("");

            // The default string ordering sorts the empty entry first.
            var revitParameterOptionsList = revitParams.OrderBy(a => a).ToList();

            // Unlike the earlier call, an exception here leaves the Invoke and reaches the outer
            // catch, so NextEnabled stays false.
            List<RPC_SystemAttribute> CalbedexSysAttrs = Options.BuildPathTemplate().GetSystemAttributes().ToList();

            // The query is deferred until ToList below, and every row shares the same options list
            // instance.
            var attrList = CalbedexSysAttrs.Select(a => new ParameterMapping {
              Name = a.Name,
              Object = a,
              RevitList = revitParameterOptionsList
            });
            CalbedexList = new NotifyingCollection<ParameterMapping>(attrList.ToList());
            // The check box shows the session's choice, which the page had no session to read when bound.
            OnPropertyChanged(nameof(FmUpdateAreas));

            // Restore previously used parameter mapping
            foreach (var calbedexItem in CalbedexList)
            {
              // For a row whose MatchName has a saved mapping, the first saved pair supplies
              // RevitParameterName, and the row gets the equal option. If the document no longer
              // has that parameter, FirstOrDefault gives null. For example, a saved ("X", "Area")
              // with no room parameter named "Area" leaves the row at null.
              if (propMap.Any(a => a.CalbedexFmMatchName == calbedexItem.Object.MatchName))
                calbedexItem.SelectedParameter = revitParameterOptionsList
                  .FirstOrDefault(a =>
                    (a == propMap.FirstOrDefault(e =>
                      e.CalbedexFmMatchName == calbedexItem.Object.MatchName).RevitParameterName));
            }

          }), Array.Empty<object>());
        }
        catch (Exception)
        {
          // A failed attribute fetch or document read leaves Next disabled; entering the page
          // again starts a fresh load.
          return;
        }
        // Reached only when the dispatcher call returned without throwing.
        NextEnabled = true;
      }

      /// <summary>
      /// One grid row, an attribute plus the parameter chosen for it. Only the RevitList setter
      /// raises a notification.
      /// </summary>
      public sealed class ParameterMapping : INotifyPropertyChanged
      {
        private string _name;
        private RPC_SystemAttribute _object;
        private string _selectedParameter;
        private int _selectedIndex;
        private List<string> _revitList;

        public void OnPropertyChanged(string a)
        {
          PropertyChangedEventHandler e = this.PropertyChanged;
          if (e != null)
          {
            e(this, new PropertyChangedEventArgs(a));
          }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
          get { return _name; }
          set { _name = value; }
        }

        public RPC_SystemAttribute Object
        {
          get { return _object; }
          set { _object = value; }
        }

        public string SelectedParameter
        {
          get { return _selectedParameter; }
          set { _selectedParameter = value; }
        }

        public int SelectedIndex
        {
          get { return _selectedIndex; }
          set { _selectedIndex = value; }
        }

        public List<string> RevitList
        {
          get { return _revitList; }
          set
          {
            _revitList = value;
            // The notified name comes from StringResolver.
            OnPropertyChanged(StringResolver.Decode(344065230));
          }
        }
      }

    }

    /// <summary>
    /// Holds handlers added through AddPropertyChangedHandler.
    /// </summary>
    private PropertyChangedEventHandler _propertyChanged;

    public RequestContext SharedState;

    /// <summary>
    /// When no handler is attached, BuildMappings does nothing at all, and ExtraHeaders is left
    /// untouched.
    /// </summary>
    private ProgressCallback _mappingCompleted;

    /// <summary>
    /// Page-level subscribers, fed by OnNextEnabledChanged.
    /// </summary>
    private EventHandler _nextEnabledChanged;

    public event ProgressCallback MappingCompleted
    {
      add
      {
        // Same compare-exchange retry as the view model's handler methods, so concurrent adds and
        // removes are not lost.
        ProgressCallback current = _mappingCompleted;
        ProgressCallback previous;
        do
        {
          previous = current;
          ProgressCallback combined = (ProgressCallback)Delegate.Combine(previous, value);
          current = Interlocked.CompareExchange(ref _mappingCompleted, combined, previous);
        }
        while ((object)current != previous);
      }
      remove
      {
        ProgressCallback current = _mappingCompleted;
        ProgressCallback previous;
        do
        {
          previous = current;
          ProgressCallback remaining = (ProgressCallback)Delegate.Remove(previous, value);
          current = Interlocked.CompareExchange(ref _mappingCompleted, remaining, previous);
        }
        while ((object)current != previous);
      }
    }

    public event EventHandler NextEnabledChanged
    {
      add
      {
        EventHandler current = _nextEnabledChanged;
        EventHandler previous;
        do
        {
          previous = current;
          EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
          current = Interlocked.CompareExchange(ref _nextEnabledChanged, combined, previous);
        }
        while ((object)current != previous);
      }
      remove
      {
        EventHandler current = _nextEnabledChanged;
        EventHandler previous;
        do
        {
          previous = current;
          EventHandler remaining = (EventHandler)Delegate.Remove(previous, value);
          current = Interlocked.CompareExchange(ref _nextEnabledChanged, remaining, previous);
        }
        while ((object)current != previous);
      }
    }

    public RoomMappingView()
    {
      InitializeComponent();
      // The view model has to become the DataContext before the next line, because GetViewModel
      // reads it back from there. Options is still null at this point.
      SetViewModel(new MappingViewModel());
      GetViewModel().AddCanExecuteChanged(OnNextEnabledChanged);
    }

    public UploadSession GetOptions()
    {
      // Null until the Options setter has run.
      return GetViewModel().Options;
    }

    public UploadSession Options
    {
      set { GetViewModel().Options = value; }
    }

    public string Title
    {
      get
      {
        // A fixed key string is returned as the title.
        return "PropertyAreasFillPage_Title";
      }
    }

    public void AddPropertyChangedHandler(PropertyChangedEventHandler a)
    {
      PropertyChangedEventHandler current = _propertyChanged;
      PropertyChangedEventHandler previous;
      do
      {
        previous = current;
        PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, a);
        current = Interlocked.CompareExchange(ref _propertyChanged, combined, previous);
      }
      while ((object)current != previous);
    }

    public void RemovePropertyChangedHandler(PropertyChangedEventHandler a)
    {
      PropertyChangedEventHandler current = _propertyChanged;
      PropertyChangedEventHandler previous;
      do
      {
        previous = current;
        PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(previous, a);
        current = Interlocked.CompareExchange(ref _propertyChanged, remaining, previous);
      }
      while ((object)current != previous);
    }

    public MappingViewModel GetViewModel()
    {
      // A plain cast: it gives null when DataContext is null and throws when DataContext holds
      // another type.
      return (MappingViewModel)this.DataContext;
    }

    public void SetViewModel(MappingViewModel a)
    {
      this.DataContext = a;
    }

    public bool NextEnabled
    {
      get { return GetViewModel().NextEnabled; }
    }

    public bool SkipPage
    {
      // The page is skipped for sessions that are not public; it needs Options to be assigned.
      get { return !GetOptions().IsPublic; }
    }

    private void OnNextEnabledChanged(object a, EventArgs b)
    {
      // Forwards the view model's null sender and args as they are.
      if (this._nextEnabledChanged != null)
      {
        this._nextEnabledChanged(a, b);
      }
    }

    public void QueueLoad()
    {
      // The control's Dispatcher is passed as state so the pool-thread worker can Invoke back onto
      // this control's UI thread.
      ThreadPool.QueueUserWorkItem(GetViewModel().RunLoadWorker, this.Dispatcher);
    }

    public void BuildMappings()
    {
      if (_mappingCompleted != null)
      {
        // ExtraHeaders is rebuilt from scratch, which needs a loaded CalbedexList. For example,
        // rows A set to "Area" and B left null give one header, (A's MatchName, "Area").
        GetViewModel().Options.ExtraHeaders.Clear();
        foreach (MappingViewModel.ParameterMapping item in GetViewModel().CalbedexList)
        {
          if (item.SelectedParameter == null)
            continue;
          GetViewModel().Options.ExtraHeaders.Add(new Tuple<string, string>(item.Object.MatchName, item.SelectedParameter));
        }
        // Raised synchronously after the headers are filled, so handlers see the new list.
        _mappingCompleted();
      }
    }

    private void Combo_OnSelectionChanged(object a_sender, SelectionChangedEventArgs a_e)
    {
      // Each combo's DataContext is its row; the `as` cast gives null for any other context.
      MappingViewModel.ParameterMapping dataContext = ((ComboBox)a_sender).DataContext as MappingViewModel.ParameterMapping;
      ComboBox src = (ComboBox)a_sender;
      dataContext.SelectedParameter = src.SelectedItem as string;
      if (dataContext.SelectedParameter == string.Empty)
        dataContext.SelectedParameter = null;
    }

    void IWizardPage.Activate()
    {
      // Copies the current choices into the session when the page activates.
      BuildMappings();
    }

    /// <summary>
    /// Entering the page starts a background reload of attributes and parameters. The reload
    /// rebuilds CalbedexList and restores choices only from the saved mappings.
    /// </summary>
    void IWizardPage.Deactivate()
    {
      // Returns at once, and Next stays disabled until the queued load completes on the
      // dispatcher.
      QueueLoad();
    }
  }
}
