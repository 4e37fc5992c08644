/*
 * Identifies a building model by string external and file IDs, integer building, base building and
 * model IDs, a name and a file name. Instances are what the building selector commands check and
 * commit; each property only stores its value.
 */
namespace PluginCore.Shared.Models
{
	using System.Runtime.InteropServices;
	using PluginCore.RPC;
	using PluginCore.Shared;
	using PluginCore.Shared.Models;

	[ComVisible(false)]
	public class BuildingModel
	{
		/// <summary>
		/// String members stay null until assigned, and the integer IDs default to zero.
		/// </summary>
		private string _externalId;

		private string _fileId;

		/// <summary>
		/// Kept apart from BuildingBaseID: one selector looks up view models by building ID, the FM
		/// selector by base building ID.
		/// </summary>
		private int _buildingId;

		private int _buildingBaseId;

		private int _buildingModelId;

		private string _name;

		private string _fileName;

		public string ExternalID
		{
			get
			{
				return this._externalId;
			}
			set
			{
				this._externalId = value;
			}
		}

		public string FileID
		{
			get
			{
				return this._fileId;
			}
			set
			{
				this._fileId = value;
			}
		}

		public int BuildingID
		{
			get
			{
				return this._buildingId;
			}
			set
			{
				this._buildingId = value;
			}
		}

		public int BuildingBaseID
		{
			get
			{
				return this._buildingBaseId;
			}
			set
			{
				this._buildingBaseId = value;
			}
		}

		public int BuildingModelID
		{
			get
			{
				return this._buildingModelId;
			}
			set
			{
				this._buildingModelId = value;
			}
		}

		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}

		public string FileName
		{
			get
			{
				return this._fileName;
			}
			set
			{
				this._fileName = value;
			}
		}
	}
}
