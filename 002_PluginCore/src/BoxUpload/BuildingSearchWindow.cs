/*
 * A dialog that lets the user pick one building from a list given at construction. Typing in
 * SearchBox narrows the list shown in BuildingGrid. The nested view model, set as DataContext,
 * tracks the selected row. Clicking select copies that row into ChosenBuilding and closes the
 * window, so the caller reads ChosenBuilding after the window has closed.
 */
using PluginCore.RPC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace BoxUpload
{
	public sealed partial class BuildingSearchWindow : System.Windows.Window
	{
		/// <summary>
		/// Only OnSelectClick assigns this in the class, so it stays null if the window closes by
		/// any other route.
		/// </summary>
		public PluginCore.RPC.FmBuildingInfo ChosenBuilding;
		private readonly System.Collections.Generic.List<PluginCore.RPC.FmBuildingInfo> buildings;
		public BuildingSearchWindow(System.Collections.Generic.List<PluginCore.RPC.FmBuildingInfo> buildings)
		{
			this.InitializeComponent();
			this.SetViewModel(new BuildingSearchWindow.BuildingSearchViewModel());
			this.buildings = buildings;
			// This runs last because the filter needs both the building list and SearchBox. With
			// an empty search box every building matches, since Contains("") is true, so the grid
			// starts full.
			this.FilterBuildings(null, null);
		}
		private void OnSelectClick(object sender, System.Windows.RoutedEventArgs e)
		{
			this.ChosenBuilding = this.GetViewModel().SelectedBuilding;
			this.Close();
		}
		private void OnAutoGeneratingColumn(object sender, System.Windows.Controls.DataGridAutoGeneratingColumnEventArgs e)
		{
			if (e.Column.Header.ToString() == StringResolver.Decode(344088556) || e.Column.Header.ToString() == StringResolver.Decode(344088068))
			{
				e.Column.Visibility = System.Windows.Visibility.Hidden;
			}
		}
		public BuildingSearchWindow.BuildingSearchViewModel GetViewModel()
		{
			return (BuildingSearchWindow.BuildingSearchViewModel)this.DataContext;
		}
		public void SetViewModel(BuildingSearchWindow.BuildingSearchViewModel viewModel)
		{
			this.DataContext = viewModel;
		}
		public System.Collections.Generic.List<PluginCore.RPC.FmBuildingInfo> Buildings
		{
			get
			{
				return this.buildings;
			}
		}
		private void FilterBuildings(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// This is a case-insensitive substring match on name, location, estate or address. For
			// example, "north" matches a Location of "North Yard". The query is deferred, so
			// SearchBox.Text is read when the grid enumerates it. A null in any of the four fields
			// throws NullReferenceException.
			System.Collections.Generic.IEnumerable<PluginCore.RPC.FmBuildingInfo> filtered = System.Linq.Enumerable.Where<PluginCore.RPC.FmBuildingInfo>(this.Buildings, new System.Func<PluginCore.RPC.FmBuildingInfo, bool>((PluginCore.RPC.FmBuildingInfo building) =>
				building.Name.ToLower().Contains(this.SearchBox.Text.ToLower())
				|| building.Location.ToLower().Contains(this.SearchBox.Text.ToLower())
				|| building.Estate.ToLower().Contains(this.SearchBox.Text.ToLower())
				|| building.Address.ToLower().Contains(this.SearchBox.Text.ToLower())));
			this.BuildingGrid.ItemsSource = filtered;
		}
		public sealed class BuildingSearchViewModel : System.ComponentModel.INotifyPropertyChanged
		{
			private PluginCore.RPC.FmBuildingInfo selectedBuilding;
			public PluginCore.RPC.FmBuildingInfo SelectedBuilding
			{
				get
				{
					return this.selectedBuilding;
				}
				set
				{
					// Notifications go out only on a real change. Setting the same building again
					// raises nothing.
					if (this.selectedBuilding != value)
					{
						this.selectedBuilding = value;
						OnPropertyChanged(StringResolver.Decode(344076334));
						OnPropertyChanged(StringResolver.Decode(344088568));
					}
				}
			}
			public bool SelectEnabled
			{
				get
				{
					// This is true once any row is selected.
					return SelectedBuilding != null;
				}
			}
			public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
			private void OnPropertyChanged(string propertyName)
			{
				// Copying the handler to a local keeps it from becoming null between the check and
				// the call if a listener unsubscribes.
				System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
				if (handler == null)
				{
					return;
				}
				handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
