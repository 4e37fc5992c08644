using System ;
using System.Collections.Generic ;
using System.ComponentModel ;
using System.Linq ;
using System.Reflection ;
using System.Windows ;
using Autodesk.Revit.DB ;
using Autodesk.Revit.UI ;
using PluginCore.RPC ;

namespace App.Revit.Ui {

    public sealed partial class ViewPreviewWindow : Window
    {
        private PreviewControl previewControl ;

        public ViewPreviewWindow (Document document, View view )
        {
            InitializeComponent() ;
            previewControl = new PreviewControl(document, view.Id) ;
            // The control is hosted in row 0 beneath ThumbnailImage, which is declared later and
            // so draws on top.
            PreviewHost.Children.Add((System.Windows.UIElement) previewControl) ;
            Title = view.Name ;
            Closing += new System.ComponentModel.CancelEventHandler(OnWindowClosing) ;
        }

        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The image source is dropped before the preview control is disposed. Any exception
            // from Dispose is swallowed so the window can still close.
            ThumbnailImage.Source = null ;
            try {
                previewControl.Dispose() ;
            } catch {
            } 
        }

        private void OnCloseClick(object sender, RoutedEventArgs e) {
            Close() ;
        }
    }

    public sealed partial class SetupWizardWindow : Window
    {
        public SetupWizardWindow ()
        {
            InitializeComponent() ;
            Title += ResourceStrings.hws(445981511) ;
            SetState(new dje_qT477WWFK6U9DU9QM9R9LUGRQ4HWFZ87JP9DN8GEFWGM9RRKEDXFDXSC2D5X6NN3M9RHWXQ4VBZZ42_ejd.WizardState()) ;
            GetState().CalbedexLogo = ImageLoader.dxv(Assembly.GetExecutingAssembly(), ResourceStrings.hws(445981512)) ;
            // In the designer Pages is not live, so the handlers and the first refresh are
            // skipped. Outside it, the direct call fills the button states before any page event
            // fires.
            if (!DesignerProperties.GetIsInDesignMode(this)) {
                Pages.mim(new System.EventHandler(OnPagesChanged)) ;
                Pages.mik(new System.EventHandler((object sender, System.EventArgs e) => {
                    GetState().MenuSelectedIndex = Pages.SelectedIndex ;
                })) ;
                OnPagesChanged(null, null) ;
            }
        }

        public ExportOptions GetSession() {
            return Pages.mio() ;
        }

        private void OnPagesChanged(object sender, System.EventArgs e)
        {
            // Pages may raise this from a thread other than the window's. Invoke runs UpdateState
            // on the UI thread and waits until it finishes.
            Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(UpdateState)) ;
        }

        private void OnNextClick(object sender, RoutedEventArgs e)
        {
            Pages.mis() ;
        }

        private void OnBackClick(object sender, RoutedEventArgs e)
        {
            Pages.miv() ;
            // The back step writes the menu index itself, as well as through the selection
            // handler, so the side list follows the page shown.
            GetState().MenuSelectedIndex = Pages.SelectedIndex ;
        }

        private void OnFinishButtonClick(object sender, RoutedEventArgs e)
        {
            SessionManager.hif() ;
            GetSession().mcq = false ;
            Close() ;
        }

        private void OnExportClick(object sender, RoutedEventArgs e)
        {
            GetSession().mcq = true ;
            // Export only hides the window, so mcq = true survives for the caller to read. Close
            // would run OnClosing, which resets mcq to false.
            Hide() ;
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            GetSession().mcq = false ;
            Close() ;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            // Every close path, including the title-bar button, leaves mcq false. After this only
            // the hidden Export path can report true.
            GetSession().mcq = false ;
            base.OnClosing(e) ;
        }

        public dje_qT477WWFK6U9DU9QM9R9LUGRQ4HWFZ87JP9DN8GEFWGM9RRKEDXFDXSC2D5X6NN3M9RHWXQ4VBZZ42_ejd.WizardState GetState() {
            return (dje_qT477WWFK6U9DU9QM9R9LUGRQ4HWFZ87JP9DN8GEFWGM9RRKEDXFDXSC2D5X6NN3M9RHWXQ4VBZZ42_ejd.WizardState) DataContext ;
        }

        public void SetState(dje_qT477WWFK6U9DU9QM9R9LUGRQ4HWFZ87JP9DN8GEFWGM9RRKEDXFDXSC2D5X6NN3M9RHWXQ4VBZZ42_ejd.WizardState state) {
            DataContext = state ;
        }

        internal void ApplyDocument(Document document)
        {
            GetSession().mcr(document) ;
        }

        internal void SetSelectedSheet(OperationArgs args)
        {
            GetSession().mah = args ;
            Pages.miu(args) ;
        }

        private void UpdateState() {
            GetState().NextEnabled = Pages.NextEnabled ;
            GetState().PrevEnabled = Pages.PrevEnabled ;
            GetState().ExportEnabled = Pages.ExportEnabled ;
            GetState().CancelEnabled = Pages.CancelEnabled ;
            GetState().CancelName = ResourceStrings.hws(445981476) ;
            GetState().Title = Pages.Title ;
        }
    }

    public sealed partial class BuildingPickerWindow : Window
    {
        public FmBuildingInfo ChosenBuilding ;

        private readonly List<FmBuildingInfo> buildings ;

        public BuildingPickerWindow (List<FmBuildingInfo> buildings )
        {
            InitializeComponent() ;
            SetModel(new BuildingPickerWindow.BuildingPickerModel()) ;
            this.buildings = buildings ;
            // Called once with null arguments to fill the grid before the first key press. The
            // handler never reads sender or e.
            OnSearchKeyUp(null, null) ;
        }

        private void OnSelectClick(object sender, RoutedEventArgs e)
        {
            ChosenBuilding = GetModel().SelectedBuilding ;
            Close() ;
        }

        public BuildingPickerWindow.BuildingPickerModel GetModel() {
            return (BuildingPickerWindow.BuildingPickerModel) DataContext ;
        }

        public void SetModel(BuildingPickerWindow.BuildingPickerModel model) {
            DataContext = model ;
        }

        public List<FmBuildingInfo> Buildings => buildings ;

        private void OnSearchKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Where is lazy, so every key-up rebuilds the grid from the full Buildings list. Each
            // row is checked against SearchBox.Text only when the grid enumerates it, so the
            // binding always reflects the text at that moment.
            var matches = Buildings.Where(MatchesSearch) ;
            BuildingGrid.ItemsSource = matches ;
        }

        private void OnBuildingGridAutoGeneratingColumn(object sender, System.Windows.Controls.DataGridAutoGeneratingColumnEventArgs e) {
            if (e.Column.Header.ToString() == ResourceStrings.hws(445993272) || e.Column.Header.ToString() == ResourceStrings.hws(445993168)) {
                // The columns are generated from FmBuildingInfo's properties, and the two matched
                // headers stay in the grid's layout but are not drawn.
                e.Column.Visibility = System.Windows.Visibility.Hidden ;
            }
        }

        private bool MatchesSearch(FmBuildingInfo building) {
            // An empty search box matches every building, because any string contains "". A
            // building whose Name, Location, Estate or Address is null throws here.
            string search = SearchBox.Text.ToLower() ;
            return building.Name.ToLower().Contains(search)
                || building.Location.ToLower().Contains(search)
                || building.Estate.ToLower().Contains(search)
                || building.Address.ToLower().Contains(search) ;
        }

        public sealed class BuildingPickerModel : INotifyPropertyChanged
        {
            private FmBuildingInfo selectedBuilding ;

            public FmBuildingInfo SelectedBuilding {
                get => selectedBuilding ;
                set {
                    // A change is raised only for a different instance, so picking the same row
                    // twice sends no notification.
                    if (!ReferenceEquals(selectedBuilding, value)) {
                        {
                            selectedBuilding = value ;
                            // Two names are raised because SelectEnabled is derived from
                            // SelectedBuilding. The Select button only re-evaluates its IsEnabled
                            // binding when it gets a notice for its own property.
                            OnPropertyChanged(ResourceStrings.hws(445988602)) ;
                            OnPropertyChanged(ResourceStrings.hws(445993260)) ;
                        }
                    }
                }
            }

            public bool SelectEnabled => SelectedBuilding != null ;

            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null) {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName)) ;
                }
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        }
    }
}
