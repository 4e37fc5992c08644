/*
 * Describes one project as the plugin sees it: its name, nullable project, site-right and site
 * ids, lists of CAD rights and application types, a photo address, and favorite and blocked flags.
 * Every property only stores and returns its field, so nothing here checks or fills in values.
 */
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CalbedexDocProxy;

namespace PluginCore.RPC;

[ComVisible(false)]
public class PluginProjectSetting
{
	private string projectName;

	/// <summary>
	/// The three ids are nullable, so an unknown id stays null instead of reading as 0.
	/// </summary>
	private int? projectId;

	private int? siteRightId;

	private int? siteId;

	/// <summary>
	/// Both lists start null, not empty, so readers must handle a missing list.
	/// </summary>
	private List<CADModulesEnum> cadRights;

	private List<ApplicationTypeEnum> applicationType;

	private bool isFavorited;

	private string photoUrl;

	/// <summary>
	/// Defaults to false until set; this class itself does not act on it.
	/// </summary>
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
