/*
 * Holds a view site record as plain get/set properties over private fields, with no validation or
 * logic; Applications is a list of application type values and stays null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class ViewSite 
	{
		private int _ID;
		private string _Name;
		private List<ViewSiteApplicationTypeEnum> _Applications;
		private int _AdminSiteRightsID;
		private string _ProxyUrl;

		public int ID
		{
			get { return this._ID; }
			set { this._ID = value; }
		}
		public string Name
		{
			get { return this._Name; }
			set { this._Name = value; }
		}
		public List<ViewSiteApplicationTypeEnum> Applications
		{
			get { return this._Applications; }
			set { this._Applications = value; }
		}
		public int AdminSiteRightsID
		{
			get { return this._AdminSiteRightsID; }
			set { this._AdminSiteRightsID = value; }
		}

		/// <summary>
		/// ProxyUrl is the only property with a DataMember attribute, and it is marked as not
		/// required.
		/// </summary>
		[DataMember(IsRequired=false)]
		public string ProxyUrl
		{
			get { return this._ProxyUrl; }
			set { this._ProxyUrl = value; }
		}

	}
	
}
