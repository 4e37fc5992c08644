/*
 * Defines two plain data holders for the RPC layer: a comment status belonging to a project, with
 * display name, color, ordering and flags, and a task link item describing a comment that can be
 * linked. Both are get/set properties over private fields, with no validation or behavior.
 */
using System;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class WEB_CommentStatus
	{
		private int _ID;
		private int _ProjectID;
		private string _Name;
		private string _Color;
		/// <summary>
		/// Ordering is stored as given; nothing here sorts by it or checks for duplicate values.
		/// </summary>
		private int _Ordering;
		private CommentStatusTypeEnum _CommentStatusType;
		/// <summary>
		/// IsDefault and IsDeleted are independent flags; nothing here stops a deleted status from
		/// also being the default.
		/// </summary>
		private bool _IsDefault;
		private bool _IsDeleted;

		
		public int ID
		{
			get { return this._ID; }
			set { this._ID = value; }
		}
		public int ProjectID
		{
			get { return this._ProjectID; }
			set { this._ProjectID = value; }
		}
		public string Name
		{
			get { return this._Name; }
			set { this._Name = value; }
		}
		public string Color
		{
			get { return this._Color; }
			set { this._Color = value; }
		}
		public int Ordering
		{
			get { return this._Ordering; }
			set { this._Ordering = value; }
		}
		public CommentStatusTypeEnum CommentStatusType
		{
			get { return this._CommentStatusType; }
			set { this._CommentStatusType = value; }
		}
		public bool IsDefault
		{
			get { return this._IsDefault; }
			set { this._IsDefault = value; }
		}
		public bool IsDeleted
		{
			get { return this._IsDeleted; }
			set { this._IsDeleted = value; }
		}
	};
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class WEB_TaskLinkItem
	{
		private int _CommentID;
		private string _Title;
		/// <summary>
		/// Type and Status are free strings, while TypeUsage holds the typed enum value; nothing
		/// here keeps them consistent with each other.
		/// </summary>
		private string _Type;
		private bool _Linked;
		private string _Description;
		private string _Status;
        private CommentTypeUsageEnum _TypeUsage;

		public int CommentID
		{
			get { return this._CommentID; }
			set { this._CommentID = value; }
		}
		public string Title
		{
			get { return this._Title; }
			set { this._Title = value; }
		}
		public string Type
		{
			get { return this._Type; }
			set { this._Type = value; }
		}
		public bool Linked
		{
			get { return this._Linked; }
			set { this._Linked = value; }
		}
		public string Description
		{
			get { return this._Description; }
			set { this._Description = value; }
		}
		public string Status
		{
			get { return this._Status; }
			set { this._Status = value; }
		}
        public CommentTypeUsageEnum TypeUsage
        {
            get { return this._TypeUsage; }
            set { this._TypeUsage = value; }
        }
	}
}
