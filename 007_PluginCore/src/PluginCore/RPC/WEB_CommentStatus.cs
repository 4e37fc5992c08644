/*
 * Carries one comment status of a project as plain data: ID, owning project ID, display name,
 * color string, sort position, status type, and flags for default and deleted. Every property
 * reads or writes its own backing field directly; nothing here checks ranges, that only one status
 * is the default, or that deleted statuses are skipped.
 */
namespace PluginCore.RPC
{
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public class WEB_CommentStatus
	{
		private int _id;

		private int _projectId;

		private string _name;

		/// <summary>
		/// Kept as an uninterpreted string; no color format is parsed or enforced.
		/// </summary>
		private string _color;

		/// <summary>
		/// Backs the Ordering property, so code and data use the name Ordering, not Order.
		/// </summary>
		private int _order;

		private CommentStatusTypeEnum _statusType;

		/// <summary>
		/// Both flags start false, so a new status is neither the default nor deleted until set.
		/// </summary>
		private bool _default;

		private bool _deleted;

		public int ID
		{
			get
			{
				WEB_CommentStatus wEBCommentStatus = this;
				return wEBCommentStatus._id;
			}
			set
			{
				_id = value;
			}
		}

		public int ProjectID
		{
			get
			{
				int projectId = _projectId;
				return projectId;
			}
			set
			{
				_projectId = value;
			}
		}

		public string Name
		{
			get
			{
				string name = _name;
				return name;
			}
			set
			{
				_name = value;
			}
		}

		public string Color
		{
			get
			{
				string color = _color;
				return color;
			}
			set
			{
				_color = value;
			}
		}

		public int Ordering
		{
			get
			{
				WEB_CommentStatus wEBCommentStatus = this;
				return wEBCommentStatus._order;
			}
			set
			{
				_order = value;
			}
		}

		public CommentStatusTypeEnum CommentStatusType
		{
			get
			{
				CommentStatusTypeEnum statusType = _statusType;
				return statusType;
			}
			set
			{
				_statusType = value;
			}
		}

		public bool IsDefault
		{
			get
			{
				WEB_CommentStatus wEBCommentStatus = this;
				return wEBCommentStatus._default;
			}
			set
			{
				_default = value;
			}
		}

		public bool IsDeleted
		{
			get
			{
				bool deleted = _deleted;
				return deleted;
			}
			set
			{
				_deleted = value;
			}
		}
	}
}
