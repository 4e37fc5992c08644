/*
 * Describes a file for transfer. It holds a name, an existing name to reuse, an external ID,
 * optional master, area-file and folder IDs, a version, a model-file flag, an asset type name, a
 * property list, status settings and a path. The status settings say whether a status code is
 * required and which status pairs can be chosen, and they hold the chosen status ID. Four members
 * carry DataMember with IsRequired false, so a data-contract serializer accepts input that lacks
 * them. Every property stores its value without checks.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{

	[ComVisible(false)]
	public class PririLorFile
	{
		private string _Name;

		private string _ExistingBoxName;

		private string _ExternalID;

		/// <summary>
		/// Nullable, so an unset ID differs from zero.
		/// </summary>
		private int? _MasterID;

		private int? _AreaFileID;

		private int? _FolderID;

		private string _Version;

		private bool _ModelFile;

		private string _AssetTypeName;

		/// <summary>
		/// Held by reference and null until assigned.
		/// </summary>
		private List<PririLorProperty> _Properties;

		private bool _statusCodeRequired;

		private List<KeyValueIntString> _selectableStatusKeyValues;

		/// <summary>
		/// Null means no status is chosen. The value is not compared against the selectable pairs.
		/// </summary>
		private int? _selectedStatusID;

		private string _Path;

		public string Name
		{
			get
			{
				return this._Name;
			}

			set
			{
				this._Name = value;
			}
		}

		/// <summary>
		/// If the file already has a name, that name is used as reference to the PririLor site
		/// </summary>
		[DataMember(IsRequired = false)]
		public string ExistingBoxName
		{
			get
			{
				return this._ExistingBoxName;
			}

			set
			{
				this._ExistingBoxName = value;
			}
		}

		public string ExternalID
		{
			get
			{
				return this._ExternalID;
			}

			set
			{
				this._ExternalID = value;
			}
		}


		public int? MasterID
		{
			get
			{
				return this._MasterID;
			}

			set
			{
				this._MasterID = value;
			}
		}

		/// <summary>
		/// The file ID. Used for updating the file if it already exists. 
		/// </summary>
		[DataMember(IsRequired = false)]
		public int? AreaFileID
		{
			get
			{
				return this._AreaFileID;
			}

			set
			{
				this._AreaFileID = value;
			}
		}

		public int? FolderID
		{
			get
			{
				return this._FolderID;
			}

			set
			{
				this._FolderID = value;
			}
		}


		public string Version
		{
			get
			{
				return this._Version;
			}

			set
			{
				this._Version = value;
			}
		}


		public bool ModelFile
		{
			get
			{
				return this._ModelFile;
			}

			set
			{
				this._ModelFile = value;
			}
		}


		public string AssetTypeName
		{
			get
			{
				return this._AssetTypeName;
			}
			set
			{
				this._AssetTypeName = value;
			}
		}

		public List<PririLorProperty> Properties
		{
			get
			{
				return this._Properties;
			}
			set
			{
				this._Properties = value;
			}
		}

		/// <summary>
		/// A missing value in data-contract input leaves the default of false.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool StatusCodeRequired
		{
			get
			{
				return this._statusCodeRequired;
			}
			set
			{
				this._statusCodeRequired = value;
			}
		}

		/// <summary>
		/// A missing value in data-contract input leaves the list null.
		/// </summary>
		[DataMember(IsRequired = false)]
		public List<KeyValueIntString> SelectableStatusKeyValues
		{
			get
			{
				return this._selectableStatusKeyValues;
			}
			set
			{
				this._selectableStatusKeyValues = value;
			}
		}

		/// <summary>
		/// A missing value in data-contract input leaves this null.
		/// </summary>
		[DataMember(IsRequired = false)]
		public int? SelectedStatusID
		{
			get
			{
				return this._selectedStatusID;
			}
			set
			{
				this._selectedStatusID = value;
			}
		}

		public string Path
		{
			get
			{
				return this._Path;
			}

			set
			{
				this._Path = value;
			}
		}
	}
}
