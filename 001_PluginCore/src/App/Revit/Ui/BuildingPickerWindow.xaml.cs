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
