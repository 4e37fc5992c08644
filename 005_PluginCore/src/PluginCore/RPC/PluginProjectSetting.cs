/*
 * Holds one project's entry as the plugin sees it: a name, optional project, site-right and site
 * ids, lists of CAD module rights and application types, a favorite flag, a photo URL and a
 * blocked flag. Each property reads and writes its own field directly, with no checks.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class PluginProjectSetting
	{
		private string projectName;

		/// <summary>
		/// These ids are nullable so that a setting can carry no project, site or site right; null
		/// stays distinct from 0.
		/// </summary>
		private int? projectId;

		private int? siteRightId;

		private int? siteId;

		/// <summary>
		/// Both lists stay null until assigned, so readers must treat null and an empty list as
		/// separate states.
		/// </summary>
		private List<CADModulesEnum> cadRights;

		private List<ApplicationTypeEnum> applicationType;

		private bool isFavorited;

		private string photoUrl;

		private bool isBlocked;

		public string ProjectName
		{
			get
			{
				return projectName;
			}
			set
			{
				projectName = value;
			}
		}

		public int? ProjectID
		{
			get
			{
				return projectId;
			}
			set
			{
				projectId = value;
			}
		}

		public int? SiteRightID
		{
			get
			{
				return siteRightId;
			}
			set
			{
				siteRightId = value;
			}
		}

		public int? SiteID
		{
			get
			{
				return siteId;
			}
			set
			{
				siteId = value;
			}
		}

		public List<CADModulesEnum> CADRights
		{
			get
			{
				return cadRights;
			}
			set
			{
				cadRights = value;
			}
		}

		public List<ApplicationTypeEnum> ApplicationType
		{
			get
			{
				return applicationType;
			}
			set
			{
				applicationType = value;
			}
		}

		public bool IsFavorited
		{
			get
			{
				return isFavorited;
			}
			set
			{
				isFavorited = value;
			}
		}

		public string PhotoURL
		{
			get
			{
				return photoUrl;
			}
			set
			{
				photoUrl = value;
			}
		}

		public bool IsBlocked
		{
			get
			{
				return isBlocked;
			}
			set
			{
				isBlocked = value;
			}
		}
	}
}
