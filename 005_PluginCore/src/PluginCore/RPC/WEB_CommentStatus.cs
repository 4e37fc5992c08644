/*
 * Holds one comment status of a project: its identifier, owning project, display name and color,
 * sort position, status kind, and default and deleted flags, with every value settable and none of
 * them checked.
 */
using System.Runtime.InteropServices;

using PluginCore;
using PluginCore.RPC;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class WEB_CommentStatus
	{
		private int _id;
		public int ID
		{
			get { return this._id; }
			set { this._id = value; }
		}

		private int _projId;
		public int ProjectID
		{
			get { return this._projId; }
			set { this._projId = value; }
		}

		private string _name;
		public string Name
		{
			get { return this._name; }
			set { this._name = value; }
		}

		private string _color;
		public string Color
		{
			get { return this._color; }
			set { this._color = value; }
		}

		/// <summary>
		/// Ordering stores any int as given, with no range or uniqueness rule applied here, and
		/// IsDeleted below is only a flag, so a deleted status keeps all its other values.
		/// </summary>
		private int _order;
		public int Ordering
		{
			get { return this._order; }
			set { this._order = value; }
		}

		private CommentStatusTypeEnum _type;
		public CommentStatusTypeEnum CommentStatusType
		{
			get { return this._type; }
			set { this._type = value; }
		}

		private bool _isDefault;
		public bool IsDefault
		{
			get { return this._isDefault; }
			set { this._isDefault = value; }
		}

		private bool _isDeleted;
		public bool IsDeleted
		{
			get { return this._isDeleted; }
			set { this._isDeleted = value; }
		}
	}
}
