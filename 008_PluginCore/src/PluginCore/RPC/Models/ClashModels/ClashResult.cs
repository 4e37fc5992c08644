/*
 * Records one clash with its text, author, date, status, building ids, locations and photos.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;

namespace PluginCore.RPC.Models.ClashModels;

[ComVisible(false)]
public class ClashResult
{
	public string Description;

	public string ClashGuid;

	public string ClashName;

	/// <summary>
	/// Until it is assigned, this holds default(DateTime).
	/// </summary>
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
	/// Starts Location and Photo as empty lists so callers can add to them at once; the other
	/// reference fields stay null.
	/// </summary>
	public ClashResult()
	{
		Location = new List<LocationModel>();
		Photo = new List<PostTaskPhoto>();
	}
}
