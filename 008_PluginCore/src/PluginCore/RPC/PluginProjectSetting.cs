/*
 * Describes one project as the plugin sees it: its name, optional project, site and site-right
 * ids, lists of CAD rights and application types, a photo URL, and favourite and blocked flags.
 * Every property reads or writes its backing field directly, with no validation.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class PluginProjectSetting
{
	private string _ProjectName;

	/// <summary>
	/// The ids are nullable, so null marks an id that was not supplied, kept apart from a real 0.
	/// </summary>
	private int? _ProjectID;

	private int? _SiteRightID;

	private int? _SiteID;

	/// <summary>
	/// Both lists are null until assigned. The setters keep the caller's list reference, so later
	/// edits to that list show through the properties.
	/// </summary>
	private List<CADModulesEnum> _CADRights;

	private List<ApplicationTypeEnum> _ApplicationType;

	/// <summary>
	/// The two flags default to false when they are not set.
	/// </summary>
	private bool _IsFavorited;

	private string _PhotoURL;

	private bool _IsBlocked;

    public string ProjectName
    {
        get
        {
            return _ProjectName;
        }
        set
        {
            _ProjectName = value;
        }
    }

    public int? ProjectID
    {
        get
        {
            return _ProjectID;
        }
        set
        {
            _ProjectID = value;
        }
    }

    public int? SiteRightID
    {
        get
        {
            return _SiteRightID;
        }
        set
        {
            _SiteRightID = value;
        }
    }

    public int? SiteID
    {
        get
        {
            return _SiteID;
        }
        set
        {
            _SiteID = value;
        }
    }

    public List<CADModulesEnum> CADRights
    {
        get
        {
            return _CADRights;
        }
        set
        {
            _CADRights = value;
        }
    }

    public List<ApplicationTypeEnum> ApplicationType
    {
        get
        {
            return _ApplicationType;
        }
        set
        {
            _ApplicationType = value;
        }
    }

    public bool IsFavorited
    {
        get
        {
            return _IsFavorited;
        }
        set
        {
            _IsFavorited = value;
        }
    }

    public string PhotoURL
    {
        get
        {
            return _PhotoURL;
        }
        set
        {
            _PhotoURL = value;
        }
    }

    public bool IsBlocked
    {
        get
        {
            return _IsBlocked;
        }
        set
        {
            _IsBlocked = value;
        }
    }
}
