/*
 * Describes one column by property definition ID, name, value type, width and a list of asset
 * types, all as plain settable properties. No setter validates or converts its value.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class PririLorColumn
	{
		private int _PropertyDefinitionMasterID;

		private string _Name;

		private PropertyTypeEnum _ValueTypeID;

		private int _ColumnWidth;

		/// <summary>
		/// Held by reference, so changes made through the getter affect the caller's list. It is
		/// null until assigned.
		/// </summary>
		private List<AssetTypeEnum> _Types;

		public int PropertyDefinitionMasterID
		{
			get
			{
				return this._PropertyDefinitionMasterID;
			}
			set
			{
				this._PropertyDefinitionMasterID = value;
			}
		}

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
		/// The public name ValueType reads and writes the enum field whose name ends in ID.
		/// </summary>
		public PropertyTypeEnum ValueType
		{
			get
			{
				return this._ValueTypeID;
			}
			set
			{
				this._ValueTypeID = value;
			}
		}

		public int ColumnWidth
		{
			get
			{
				return this._ColumnWidth;
			}
			set
			{
				this._ColumnWidth = value;
			}
		}

		public List<AssetTypeEnum> Types
		{
			get
			{
				return this._Types;
			}
			set
			{
				this._Types = value;
			}
		}
	}
}
