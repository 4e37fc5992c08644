/*
 * Names a project, with optional project, site and site-right IDs that may be null.
 */
using System;

namespace PluginCore.RPC.Models.ClashModels
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ProjectSetting
	{
		public String ProjectName;
		public int? ProjectID;
		public int? SiteRightID;
		public int? SiteID;
	}
}
