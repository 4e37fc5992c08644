/*
 * Carries one view site's identifier, name, list of application types, admin rights identifier and
 * optional proxy URL as a plain settable data object hidden from COM.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

using PluginCore;
using PluginCore.RPC;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class ViewSite
	{
		private int _id;
		public int ID
		{
			get { return this._id; }
			set { this._id = value; }
		}

		private string _name;
		public string Name
		{
			get { return this._name; }
			set { this._name = value; }
		}

		/// <summary>
		/// The setter keeps the caller's list reference rather than a copy, and nothing turns a
		/// null into an empty list.
		/// </summary>
		private List<ViewSiteApplicationTypeEnum> _apps;
		public List<ViewSiteApplicationTypeEnum> Applications
		{
			get { return this._apps; }
			set { this._apps = value; }
		}

		private int _adminSiteRightsID;
		public int AdminSiteRightsID
		{
			get { return this._adminSiteRightsID; }
			set { this._adminSiteRightsID = value; }
		}

		private string _proxyUrl;
		[DataMember(IsRequired = false)]
		public string ProxyUrl
		{
			get { return this._proxyUrl; }
			set { this._proxyUrl = value; }
		}
	}
}
