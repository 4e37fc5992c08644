/*
 * Carries the selected site, building and model IDs and names, plus a model conflict message. The
 * IDs are plain ints that default to 0. Each name is stored apart from its ID, so nothing keeps
 * SelectedBuildingName in step with SelectedBuildingID, or SelectedModelName with SelectedModelID.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class ExportSettings
	{
		private int selectedSiteID;

		private int selectedBuildingID;

		private string selectedBuildingName;

		private int selectedModelID;

		private string selectedModelName;

		/// <summary>
		/// Only a string holder: nothing here fills it in from the selected IDs, so it stays null
		/// until a caller sets it.
		/// </summary>
		private string modelConflictMessage;

		public int SelectedSiteID
		{
			get
			{
				return this.selectedSiteID;
			}
			set
			{
				this.selectedSiteID = value;
			}
		}

		public int SelectedBuildingID
		{
			get
			{
				return this.selectedBuildingID;
			}
			set
			{
				this.selectedBuildingID = value;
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
				return this.selectedModelID;
			}
			set
			{
				this.selectedModelID = value;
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
