/*
 * Records the choices made for an export: the selected site, building and model as int IDs, the
 * building and model names, and a model conflict message. The IDs are non-nullable, so an unset
 * selection reads as 0, while the names and the message start null. No property checks that a name
 * matches its ID, so callers must keep each pair in step themselves.
 */
namespace PluginCore.RPC
{
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class ExportSettings
	{
		private int selectedSiteId;

		private int selectedBuildingId;

		private string selectedBuildingName;

		private int selectedModelId;

		private string selectedModelName;

		/// <summary>
		/// A plain string with no link to the other fields; it stays null until a caller sets it.
		/// </summary>
		private string modelConflictMessage;

		public int SelectedSiteID
		{
			get
			{
				return this.selectedSiteId;
			}
			set
			{
				this.selectedSiteId = value;
			}
		}

		public int SelectedBuildingID
		{
			get
			{
				return this.selectedBuildingId;
			}
			set
			{
				this.selectedBuildingId = value;
			}
		}

		public string SelectedBuildingName
		{
			get
			{
				return this.selectedBuildingName;
			}
			set
			{
				this.selectedBuildingName = value;
			}
		}

		public int SelectedModelID
		{
			get
			{
				return this.selectedModelId;
			}
			set
			{
				this.selectedModelId = value;
			}
		}

		public string SelectedModelName
		{
			get
			{
				return this.selectedModelName;
			}
			set
			{
				this.selectedModelName = value;
			}
		}

		public string ModelConflictMessage
		{
			get
			{
				return this.modelConflictMessage;
			}
			set
			{
				this.modelConflictMessage = value;
			}
		}
	}
}
