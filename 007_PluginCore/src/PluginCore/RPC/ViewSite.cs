/*
 * Holds one site record exchanged over RPC: an integer ID, a name, a list of application types, an
 * admin rights ID and an optional proxy URL. Each property reads or writes its backing field
 * directly, with no validation.
 */
namespace PluginCore.RPC
{
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.Runtime.Serialization;

	[ComVisible(false)]
	public class ViewSite
	{
		private int ID_;

		private string Name_;

		/// <summary>
		/// Null until assigned; the getter hands out this same list instance, so callers that
		/// modify it change the site's own list.
		/// </summary>
		private List<ViewSiteApplicationTypeEnum> Applications_;

		private int AdminSiteRightsID_;

		private string ProxyUrl_;

		public int ID
		{
			get
			{
				ViewSite viewSite = this;
				return viewSite.ID_;
			}
			set
			{
				ID_ = value;
			}
		}

		public string Name
		{
			get
			{
				string text = Name_;
				return text;
			}
			set
			{
				Name_ = value;
			}
		}

		public List<ViewSiteApplicationTypeEnum> Applications
		{
			get
			{
				List<ViewSiteApplicationTypeEnum> list = Applications_;
				return list;
			}
			set
			{
				Applications_ = value;
			}
		}

		public int AdminSiteRightsID
		{
			get
			{
				int adminSiteRightsID_ = AdminSiteRightsID_;
				return adminSiteRightsID_;
			}
			set
			{
				AdminSiteRightsID_ = value;
			}
		}

		/// <summary>
		/// Only ProxyUrl carries a DataMember attribute, with IsRequired false, marking it optional
		/// where data-contract rules apply.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string ProxyUrl
		{
			get
			{
				string proxyUrl_ = ProxyUrl_;
				return proxyUrl_;
			}
			set
			{
				ProxyUrl_ = value;
			}
		}
	}
}
