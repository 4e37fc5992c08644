/*
 * Holds one clash record as public fields: text details, creation data, locations, photos,
 * building ids, people and a status.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CalbedexDocProxy;

namespace PluginCore.RPC.Models.ClashModels;

[ComVisible(false)]
public class ClashResult
{
	public string Description;

	public string ClashGuid;

	public string ClashName;

	public DateTime CreationDate;

	public string CreationAuthor;

	public List<LocationModel> Location;

	public List<PostTaskPhoto> Photo;

	public string LocationName;

	public ProjectSetting boxCommentProjectSetting;

	public int BuildingBase;

	public int BuildingID;

	public string ApprovedBy;

	public string AssingedTo;

	public ClashResultStatus ClashStatus;

	/// <summary>
	/// Both lists start empty so callers can add to them at once; every other field keeps its
	/// default, such as null strings and DateTime.MinValue.
	/// </summary>
	public ClashResult()
	{
		Location = new List<LocationModel>();
		Photo = new List<PostTaskPhoto>();
	}
}
