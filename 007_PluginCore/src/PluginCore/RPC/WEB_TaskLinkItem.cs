/*
 * Describes one item that can be linked to a task: a comment ID, title, type and status text,
 * description, a linked flag and a comment type usage value. All properties are plain getters and
 * setters over private fields.
 */
namespace PluginCore.RPC
{
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public class WEB_TaskLinkItem
	{
		/// <summary>
		/// Exposed only as CommentID; the class has no other ID property.
		/// </summary>
		private int _id;

		private string _title;

		/// <summary>
		/// Type and Status are free strings, unlike TypeUsage, which is an enum; nothing here maps
		/// between them.
		/// </summary>
		private string _type;

		/// <summary>
		/// False until set, so a freshly built item reports itself as not linked.
		/// </summary>
		private bool _linked;

		private string _description;

		private string _status;

		private CommentTypeUsageEnum _typeUsage;

		public int CommentID
		{
			get
			{
				int id = _id;
				return id;
			}
			set
			{
				_id = value;
			}
		}

		public string Title
		{
			get
			{
				string title = _title;
				return title;
			}
			set
			{
				_title = value;
			}
		}

		public string Type
		{
			get
			{
				string type = _type;
				return type;
			}
			set
			{
				_type = value;
			}
		}

		public bool Linked
		{
			get
			{
				WEB_TaskLinkItem wEBTaskLinkItem = this;
				return wEBTaskLinkItem._linked;
			}
			set
			{
				_linked = value;
			}
		}

		public string Description
		{
			get
			{
				string description = _description;
				return description;
			}
			set
			{
				_description = value;
			}
		}

		public string Status
		{
			get
			{
				string status = _status;
				return status;
			}
			set
			{
				_status = value;
			}
		}

		public CommentTypeUsageEnum TypeUsage
		{
			get
			{
				CommentTypeUsageEnum typeUsage = _typeUsage;
				return typeUsage;
			}
			set
			{
				_typeUsage = value;
			}
		}
	}
}
