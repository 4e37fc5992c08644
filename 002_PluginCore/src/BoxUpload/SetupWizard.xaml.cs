/*
 * Hosts a ten-page setup wizard as a WPF user control, keeping the current step in a nested view
 * model whose SelectedIndex decides which page's visibility flag is true. Navigation methods move
 * that index, stepping over pages that report SkipPage, and call Activate or Deactivate on the
 * page at the new index. One UploadSession is created here, handed to every page's Options and
 * filled by SetData. A change of index in the view model raises its changed event, which the
 * control passes on as its own initialized event, while moving forward raises the advanced event.
 * Every handler list is updated with a lock-free compare-and-swap loop.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace BoxUpload {
    public sealed partial class SetupWizard : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// Registered as an int property owned by this control with default metadata; the
        /// SelectedIndex property further down reads and writes the view model, not this dependency
        /// property.
        /// </summary>
        private static readonly System.Windows.DependencyProperty SelectedIndexProperty = System.Windows.DependencyProperty.Register(StringResolver.Decode(344075309), typeof(int), typeof(SetupWizard), new System.Windows.PropertyMetadata());
        
        /// <summary>
        /// Handlers added through AddAdvancedHandler; MoveToNextPage invokes them after it sets the
        /// new index and before it deactivates the page at that index.
        /// </summary>
        private System.EventHandler advanced;
        
        /// <summary>
        /// Handlers added through AddInitializedHandler; RaiseInitialized invokes them each time
        /// the view model reports a change, which happens on every SelectedIndex change.
        /// </summary>
        private System.EventHandler initialized;
        
        /// <summary>
        /// Position in this array is the wizard index: the order set in the constructor must match
        /// the cases 0 to 9 in WizardViewModel.UpdateVisibility, or the page that gets activated
        /// would differ from the page made visible.
        /// </summary>
        internal IWizardPage[] pages;
        
        /// <summary>
        /// Single session object created with the control; the constructor assigns it to each
        /// page's Options and SetData writes its AuthContext.
        /// </summary>
        private UploadSession options = new UploadSession();
        
        public SetupWizard() {
            // Must run before the pages array is built, because the page fields listed there are
            // the named elements that InitializeComponent connects from the XAML.
            this.InitializeComponent();
            pages = new IWizardPage[] {
                    BuildingSelection,
                    Agenda,
                    GeometrySelection,
                    ViewSelection,
                    SheetSelection,
                    SheetConfiguration,
                    LevelMapping,
                    RoomProperties,
                    BoxUploadPage,
                    ConfirmStart};
            // In the designer no view model is created and the pages get no options, so any member
            // that goes through GetViewModel depends on a DataContext set elsewhere.
            if ((System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) == false)) {
                this.DataContext = new SetupWizard.WizardViewModel();
                if ((this.initialized != null)) {
                    this.initialized(null, null);
                }
                // Subscribes only after DataContext holds the new model, so GetViewModel returns
                // it. The model's constructor has already run UpdateVisibility with index 0, so
                // that first change never reaches this handler.
                GetViewModel().AddChangedHandler(new System.EventHandler(this.OnViewModelChanged));
                foreach (IWizardPage page in pages) {
                    page.Options = this.options;
                }
            }
        }
        
        /// <summary>
        /// Combine returns a new delegate, and CompareExchange stores it only if the field still
        /// holds the one read. If another thread swapped it in between, the loop retries with the
        /// newer value, so no concurrent add is lost.
        /// </summary>
        public void AddAdvancedHandler(System.EventHandler handler) {
            System.EventHandler original;
            System.EventHandler current = this.advanced;
            do {
                original = current;
                System.EventHandler combined = ((System.EventHandler)(System.Delegate.Combine(original, handler)));
                current = System.Threading.Interlocked.CompareExchange(ref this.advanced, combined, original);
            }
            while ((original != current));
        }
        
        /// <summary>
        /// Same retry loop with Delegate.Remove; removing a handler that is not in the list leaves
        /// it as it was, and removing the last one leaves the field null.
        /// </summary>
        public void RemoveAdvancedHandler(System.EventHandler handler) {
            System.EventHandler original;
            System.EventHandler current = this.advanced;
            do {
                original = current;
                System.EventHandler combined = ((System.EventHandler)(System.Delegate.Remove(original, handler)));
                current = System.Threading.Interlocked.CompareExchange(ref this.advanced, combined, original);
            }
            while ((original != current));
        }
        
        /// <summary>
        /// Same compare-and-swap pattern as AddAdvancedHandler, applied to the initialized list.
        /// </summary>
        public void AddInitializedHandler(System.EventHandler handler) {
            System.EventHandler original;
            System.EventHandler current = this.initialized;
            do {
                original = current;
                System.EventHandler combined = ((System.EventHandler)(System.Delegate.Combine(original, handler)));
                current = System.Threading.Interlocked.CompareExchange(ref this.initialized, combined, original);
            }
            while ((original != current));
        }
        
        /// <summary>
        /// Same compare-and-swap pattern as RemoveAdvancedHandler, applied to the initialized list.
        /// </summary>
        public void RemoveInitializedHandler(System.EventHandler handler) {
            System.EventHandler original;
            System.EventHandler current = this.initialized;
            do {
                original = current;
                System.EventHandler combined = ((System.EventHandler)(System.Delegate.Remove(original, handler)));
                current = System.Threading.Interlocked.CompareExchange(ref this.initialized, combined, original);
            }
            while ((original != current));
        }
        
        /// <summary>
        /// Passes each view model change on to the initialized handlers, dropping the original
        /// sender and arguments.
        /// </summary>
        private void OnViewModelChanged(object sender, object e) {
            this.RaiseInitialized(null, null);
        }
        
        /// <summary>
        /// Does nothing when the index is negative, for example after StepBack from index 0;
        /// otherwise it activates the page at that index.
        /// </summary>
        public void EnterCurrentPage() {
            if ((this.SelectedIndex >= 0)) {
                this.pages[this.SelectedIndex].Activate();
            }
        }
        
        /// <summary>
        /// Decrements with no lower bound and ignores SkipPage. From index 0 this gives -1, after
        /// which Title returns its fixed text, NextEnabled is false and UpdateVisibility leaves
        /// every page hidden.
        /// </summary>
        public void StepBack() {
            this.SelectedIndex = (this.SelectedIndex - 1);
        }
        
        /// <summary>
        /// True for any index above 0, whether or not the earlier pages would be skipped by
        /// MoveToPreviousPage.
        /// </summary>
        public bool PrevEnabled {
            get {
                return this.SelectedIndex > 0;
            }
        }
        
        /// <summary>
        /// A negative index disables Next; otherwise the decision is left to the current page.
        /// </summary>
        public bool NextEnabled {
            get {
                if ((this.SelectedIndex < 0)) {
                    return false;
                }
                return this.pages[this.SelectedIndex].NextEnabled;
            }
        }
        
        /// <summary>
        /// A negative index yields a fixed decoded text instead of a page title.
        /// </summary>
        public string Title {
            get {
                if ((this.SelectedIndex < 0)) {
                    return StringResolver.Decode(344075329);
                }
                return this.pages[this.SelectedIndex].Title;
            }
        }
        
        public UploadSession GetPageOptions() {
            return this.options;
        }
        
        /// <summary>
        /// The cast throws InvalidCastException if DataContext holds an object of another type.
        /// </summary>
        public SetupWizard.WizardViewModel GetViewModel() {
            return ((SetupWizard.WizardViewModel)(this.DataContext));
        }
        
        public void SetViewModel(SetupWizard.WizardViewModel context) {
            this.DataContext = context;
        }
        
        /// <summary>
        /// Holds no state of its own: both accessors go through the view model, so setting it runs
        /// the model's change notification and visibility update.
        /// </summary>
        public int SelectedIndex {
            get {
                return this.GetViewModel().SelectedIndex;
            }
            set {
                this.GetViewModel().SelectedIndex = value;
            }
        }
        
        /// <summary>
        /// Needs SelectedIndex to be between 0 and 9 when called, since it indexes the pages array
        /// directly; AuthContext is written to the shared session before the current page's
        /// Deactivate runs.
        /// </summary>
        public void SetData(FormatProfile data) {
            this.GetPageOptions().AuthContext = data;
            // The page shown first loads once that context is there, as MoveToNextPage loads each
            // page it enters (the first page's sites need the context's server).
            this.pages[this.SelectedIndex].Deactivate();
        }
        
        /// <summary>
        /// Walks back over skipped pages but never below 0, and page 0 is chosen even if it reports
        /// SkipPage. Example: from index 3 with pages 2 and 1 skipped, index goes 2, 1, 0 and stops
        /// at 0. From index 0, Math.Max keeps it at 0.
        /// </summary>
        public void MoveToPreviousPage() {
            int index = Math.Max(0, (this.SelectedIndex - 1));
            while (((index > 0) 
                        && this.pages[index].SkipPage)) {
                index = (index - 1);
            }
            this.SelectedIndex = index;
        }
        
        /// <summary>
        /// Steps forward over every page whose SkipPage is true. Example: from index 4 with page 5
        /// skipped, it lands on 6. The loop has no upper limit, so it relies on a page that is not
        /// skipped existing after the current one.
        /// </summary>
        private void MoveToNextPage() {
            int index = (this.SelectedIndex + 1);
            while (this.pages[index].SkipPage) {
                index = (index + 1);
            }
            this.SelectedIndex = index;
            // The advanced handlers run after the view model already holds the new index, so they
            // read the new index and Title.
            if ((this.advanced != null)) {
                this.advanced(null, null);
            }
            if ((this.SelectedIndex >= 0)) {
                // Index is at least 0 here whenever the starting index was -1 or higher.
                this.pages[this.SelectedIndex].Deactivate();
            }
        }
        
        /// <summary>
        /// Called only from OnViewModelChanged; it ignores its arguments and invokes the handlers
        /// with null sender and arguments.
        /// </summary>
        private void RaiseInitialized(object sender, EventArgs e) {
            if ((this.initialized != null)) {
                this.initialized(null, null);
            }
        }
        
        /// <summary>
        /// True only while the page at the current index is a SummaryPage; it indexes the array
        /// directly, so the index must be within 0 to 9.
        /// </summary>
        public bool ExportEnabled {
            get {
                return (this.pages[this.SelectedIndex] is SummaryPage);
            }
        }
        
        /// <summary>
        /// Cancel stays available on every page.
        /// </summary>
        public bool CancelEnabled {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Holds the wizard index and one visibility flag per page. Setting SelectedIndex notifies
        /// bindings through PropertyChanged and then recomputes the flags so that at most one is
        /// true.
        /// </summary>
        public sealed class WizardViewModel : System.ComponentModel.INotifyPropertyChanged {
            
            /// <summary>
            /// Raised at the end of every UpdateVisibility run once handlers exist; SetupWizard
            /// subscribes to it in its constructor.
            /// </summary>
            private System.EventHandler changed;
            
            private bool nextReady;
            
            private bool buildingSelectionVisible;
            
            private bool agendaVisible;
            
            private bool geometrySelectionVisible;
            
            private bool viewSelectionVisible;
            
            private bool sheetSelectionVisible;
            
            private bool sheetConfigurationVisible;
            
            private bool levelMappingVisible;
            
            private bool roomPropertiesVisible;
            
            private bool boxUploadVisible;
            
            private bool confirmStartVisible;
            
            /// <summary>
            /// Starts at 0, so a new model shows the first page until the index is set.
            /// </summary>
            private int selectedIndex;
            
            private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
            
            /// <summary>
            /// Runs UpdateVisibility with index 0, so BuildingSelectionVisible starts true; no
            /// handlers exist yet, so nothing is notified.
            /// </summary>
            public WizardViewModel() {
                this.UpdateVisibility();
            }
            
            /// <summary>
            /// Same compare-and-swap loop as the control's handler methods, applied to the changed
            /// list.
            /// </summary>
            public void AddChangedHandler(System.EventHandler handler) {
                System.EventHandler original;
                System.EventHandler current = this.changed;
                do {
                    original = current;
                    System.EventHandler combined = ((System.EventHandler)(System.Delegate.Combine(original, handler)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.changed, combined, original);
                }
                while ((original != current));
            }
            
            public void RemoveChangedHandler(System.EventHandler handler) {
                System.EventHandler original;
                System.EventHandler current = this.changed;
                do {
                    original = current;
                    System.EventHandler combined = ((System.EventHandler)(System.Delegate.Remove(original, handler)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.changed, combined, original);
                }
                while ((original != current));
            }
            
            /// <summary>
            /// Sends this model as the sender; does nothing while no PropertyChanged handler is
            /// attached.
            /// </summary>
            private void OnPropertyChanged(string propertyName) {
                if ((this.propertyChanged != null)) {
                    this.propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
            
            /// <summary>
            /// Explicit accessors that use the same lock-free update as the other handler lists
            /// instead of a field-like event.
            /// </summary>
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
                add {
                    System.ComponentModel.PropertyChangedEventHandler handler;
                    System.ComponentModel.PropertyChangedEventHandler current = this.propertyChanged;
                    do {
                        handler = current;
                        System.ComponentModel.PropertyChangedEventHandler combined = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(handler, value)));
                        current = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, combined, handler);
                    }
                    while ((handler != current));
                }
                remove {
                    System.ComponentModel.PropertyChangedEventHandler handler;
                    System.ComponentModel.PropertyChangedEventHandler current = this.propertyChanged;
                    do {
                        handler = current;
                        System.ComponentModel.PropertyChangedEventHandler combined = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(handler, value)));
                        current = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, combined, handler);
                    }
                    while ((handler != current));
                }
            }
            
            /// <summary>
            /// Like every setter below, it returns early when the value is unchanged, so
            /// PropertyChanged fires only on a real change.
            /// </summary>
            public bool NextReady {
                get {
                    return this.nextReady;
                }
                set {
                    if ((this.nextReady == value)) {
                        return;
                    }
                    this.nextReady = value;
                    this.OnPropertyChanged(StringResolver.Decode(344075747));
                }
            }
            
            public bool BuildingSelectionVisible {
                get {
                    return this.buildingSelectionVisible;
                }
                set {
                    if ((this.buildingSelectionVisible == value)) {
                        return;
                    }
                    this.buildingSelectionVisible = value;
                    this.OnPropertyChanged(StringResolver.Decode(344066041));
                }
            }
            
            public bool AgendaVisible {
                get {
                    return this.agendaVisible;
                }
                set {
                    if ((this.agendaVisible == value)) {
                        return;
                    }
                    this.agendaVisible = value;
                    this.OnPropertyChanged(StringResolver.Decode(344065562));
                }
            }
            
            public bool GeometrySelectionVisible {
                get {
                    return this.geometrySelectionVisible;
                }
                set {
                    if ((this.geometrySelectionVisible == value)) {
                        return;
                    }
                    this.geometrySelectionVisible = value;
                    this.OnPropertyChanged(StringResolver.Decode(344065550));
                }
            }
            
            public bool ViewSelectionVisible {
                get {
                    return this.viewSelectionVisible;
                }
                set {
                    if ((this.viewSelectionVisible == value)) {
                        return;
                    }
                    this.viewSelectionVisible = value;
                    this.OnPropertyChanged(StringResolver.Decode(344065583));
                }
            }
            
            public bool SheetSelectionVisible {
                get {
                    return this.sheetSelectionVisible;
                }
                set {
                    if ((this.sheetSelectionVisible == value)) {
                        return;
                    }
                    this.sheetSelectionVisible = value;
                    this.OnPropertyChanged(StringResolver.Decode(344065604));
                }
            }
            
            public bool SheetConfigurationVisible {
                get {
                    return this.sheetConfigurationVisible;
                }
                set {
                    if ((this.sheetConfigurationVisible == value)) {
                        return;
                    }
                    this.sheetConfigurationVisible = value;
                    this.OnPropertyChanged(StringResolver.Decode(344065632));
                }
            }
            
            public bool LevelMappingVisible {
                get {
                    return this.levelMappingVisible;
                }
                set {
                    if ((this.levelMappingVisible == value)) {
                        return;
                    }
                    this.levelMappingVisible = value;
                    this.OnPropertyChanged(StringResolver.Decode(344065664));
                }
            }
            
            public bool RoomPropertiesVisible {
                get {
                    return this.roomPropertiesVisible;
                }
                set {
                    if ((this.roomPropertiesVisible == value)) {
                        return;
                    }
                    this.roomPropertiesVisible = value;
                    this.OnPropertyChanged(StringResolver.Decode(344065726));
                }
            }
            
            public bool BoxUploadVisible {
                get {
                    return this.boxUploadVisible;
                }
                set {
                    if ((this.boxUploadVisible == value)) {
                        return;
                    }
                    this.boxUploadVisible = value;
                    this.OnPropertyChanged(StringResolver.Decode(344065754));
                }
            }
            
            public bool ConfirmStartVisible {
                get {
                    return this.confirmStartVisible;
                }
                set {
                    if ((this.confirmStartVisible == value)) {
                        return;
                    }
                    this.confirmStartVisible = value;
                    this.OnPropertyChanged(StringResolver.Decode(344075319));
                }
            }
            
            /// <summary>
            /// An equal value returns at once, so setting the current index again neither notifies
            /// nor recomputes visibility nor raises changed.
            /// </summary>
            public int SelectedIndex {
                get {
                    return this.selectedIndex;
                }
                set {
                    if ((this.selectedIndex == value)) {
                        return;
                    }
                    this.selectedIndex = value;
                    this.OnPropertyChanged(StringResolver.Decode(344075309));
                    // Runs after the index notification, so bindings see the new index before the
                    // page flags change.
                    this.UpdateVisibility();
                }
            }
            
            /// <summary>
            /// Only select one view at a time.
            /// </summary>
            private void UpdateVisibility() {
                // Clears every flag before setting one. Because setters notify only on change,
                // moving from 2 to 3 raises exactly two notifications: GeometrySelectionVisible
                // becomes false and ViewSelectionVisible becomes true.
                this.BuildingSelectionVisible = false;
                this.AgendaVisible = false;
                this.GeometrySelectionVisible = false;
                this.ViewSelectionVisible = false;
                this.SheetSelectionVisible = false;
                this.SheetConfigurationVisible = false;
                this.ConfirmStartVisible = false;
                this.LevelMappingVisible = false;
                this.RoomPropertiesVisible = false;
                this.BoxUploadVisible = false;
                // Cases follow the order of SetupWizard.pages. An index outside 0 to 9, such as
                // -1, matches no case and leaves every page hidden.
                switch (this.SelectedIndex) {
                    case 0:
                        this.BuildingSelectionVisible = true;
                        break;
                    case 1:
                        this.AgendaVisible = true;
                        break;
                    case 2:
                        this.GeometrySelectionVisible = true;
                        break;
                    case 3:
                        this.ViewSelectionVisible = true;
                        break;
                    case 4:
                        this.SheetSelectionVisible = true;
                        break;
                    case 5:
                        this.SheetConfigurationVisible = true;
                        break;
                    case 6:
                        this.LevelMappingVisible = true;
                        break;
                    case 7:
                        this.RoomPropertiesVisible = true;
                        break;
                    case 8:
                        this.BoxUploadVisible = true;
                        break;
                    case 9:
                        this.ConfirmStartVisible = true;
                        break;
                }
                // Raised whether or not any flag actually changed; passes a null argument, which
                // SetupWizard does not read.
                if ((this.changed != null)) {
                    this.changed(this, null);
                }
            }
        }
    }
}
