/*
 * A smaller clash record than ClashResult: it has box-comment locations and no Photo or
 * project-setting field. Location starts as an empty list through its field initializer.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;

namespace PluginCore.RPC.Models.ClashModels;

[ComVisible(false)]
public class ClashResultModel
{
	public string Description;

	public string ClashGuid;

	public string ClashName;

	public DateTime CreationDate;

	public string CreationAuthor;

	public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();

	public string LocationName;

	public int BuildingBase;

	public int BuildingID;

	public string ApprovedBy;

	public string AssingedTo;

	public ClashResultStatus ClashStatus;
}
