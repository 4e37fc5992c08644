/*
 * A dialog that shows a model name, a surroundings flag and whether the model has sheets. It uses
 * itself as DataContext, so its XAML binds straight to these properties. OK sets DialogResult to
 * true before closing.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
namespace BoxUpload
{
	public sealed partial class ModelSettingsWindow : System.Windows.Window
	{
		public int Mode;
		private string modelName;
		private bool surroundings;
		private bool hasNoSheets;
		/// <summary>
		/// The properties are set before InitializeComponent, so the bindings created there see
		/// them. They raise no change notifications, so later assignments don't refresh bound
		/// controls.
		/// </summary>
		public ModelSettingsWindow(System.Windows.Window owner, string modelName, bool surroundings, bool hasSheets)
		{
			this.HasNoSheets = !hasSheets;
			this.DataContext = this;
			this.Owner = owner;
			this.ModelName = modelName;
			this.Surroundings = surroundings;
			this.InitializeComponent();
			this.Title = StringResolver.Decode(344087582);
		}
		public string ModelName
		{
			get
			{
				return this.modelName;
			}
			set
			{
				this.modelName = value;
			}
		}
		public bool Surroundings
		{
			get
			{
				return this.surroundings;
			}
			set
			{
				this.surroundings = value;
			}
		}
		public bool HasNoSheets
		{
			get
			{
				return this.hasNoSheets;
			}
			set
			{
				this.hasNoSheets = value;
			}
		}
		public string SheetToolTip
		{
			get
			{
				// With no sheets the tooltip is null. Otherwise it is a resolved message.
				if (this.HasNoSheets)
				{
					return null;
				}
				return StringResolver.Decode(344087563);
			}
		}
		private void OnOkClick(object sender, System.Windows.RoutedEventArgs e)
		{
			this.DialogResult = new System.Nullable<bool>(true);
			this.Close();
		}
		private void OnCancelClick(object sender, System.Windows.RoutedEventArgs e)
		{
			// DialogResult is left unset here, so ShowDialog returns false.
			this.Close();
		}
	}
}
