/*
 * Another clash record shape: it matches ClashResult's fields but keeps locations as
 * BoxCommentLocationModel and has no photo list or project setting.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CalbedexDocProxy;

namespace PluginCore.RPC.Models.ClashModels;

[ComVisible(false)]
public class ClashResultModel
{
	public string Description;

	public string ClashGuid;

	public string ClashName;

	public DateTime CreationDate;

	public string CreationAuthor;

	/// <summary>
	/// Created empty by the field initializer, so it is not null right after construction.
	/// </summary>
	public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();

	public string LocationName;

	public int BuildingBase;

	public int BuildingID;

	public string ApprovedBy;

	public string AssingedTo;

	public ClashResultStatus ClashStatus;
}
