namespace PluginCore.Shared.Models
{
	using System.Runtime.InteropServices;
	using PluginCore.RPC;
	using PluginCore.Shared;
	using PluginCore.Shared.Models;

	/// <summary>
	/// Identifiers tying a model in the design tool to a building on the platform.
	/// </summary>
	[ComVisible(false)]
	public class BuildingModel
	{
		/// <summary>
		/// ExternalID and FileID are strings while the three building ids are ints, which default
		/// to zero when unset.
		/// </summary>
		private string _externalId;

		private string _fileId;

		private int _buildingId;

		private int _buildingBaseId;

		private int _buildingModelId;

		private string _name;

		private string _fileName;

		public string ExternalID
		{
			get
			{
				string externalId_ = this._externalId;
				return externalId_;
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
				string fileId_ = this._fileId;
				return fileId_;
			}
			set
			{
				this._fileId = value;
			}
		}

		/// <summary>
		/// BuildingID, BuildingBaseID and BuildingModelID are stored separately; nothing here keeps
		/// them consistent.
		/// </summary>
		public int BuildingID
		{
			get
			{
				int buildingId_ = this._buildingId;
				return buildingId_;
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
				int buildingBaseId_ = this._buildingBaseId;
				return buildingBaseId_;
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
				int buildingModelId_ = this._buildingModelId;
				return buildingModelId_;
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
				string name_ = this._name;
				return name_;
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
				string fileName_ = this._fileName;
				return fileName_;
			}
			set
			{
				this._fileName = value;
			}
		}
	}
}
