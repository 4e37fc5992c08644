/*
 * Describes one item that can be linked to a task: its comment identifier, title, type text,
 * description, status text, usage enum and a flag telling whether it is linked, all held as plain
 * settable values.
 */
using System;
using System.Runtime.InteropServices;

using PluginCore;
using PluginCore.RPC;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class WEB_TaskLinkItem
	{
		private int _id;
		public int CommentID
		{
			get { return this._id; }
			set { this._id = value; }
		}

		private string _title;
		public string Title
		{
			get { return this._title; }
			set { this._title = value; }
		}

		/// <summary>
		/// Type is free text, kept apart from the enum-typed TypeUsage below.
		/// </summary>
		private string _type;
		public string Type
		{
			get { return this._type; }
			set { this._type = value; }
		}

		private bool _linked;
		public bool Linked
		{
			get { return this._linked; }
			set { this._linked = value; }
		}

		private string _description;
		public string Description
		{
			get { return this._description; }
			set { this._description = value; }
		}

		private string _status;
		public string Status
		{
			get { return this._status; }
			set { this._status = value; }
		}

		private CommentTypeUsageEnum _typeUsage;
		public CommentTypeUsageEnum TypeUsage
		{
			get { return this._typeUsage; }
			set { this._typeUsage = value; }
		}
	}
}
