/*
 * Carries the same clash fields as ClashResult but with BoxCommentLocationModel locations and no
 * photo list or project setting; Location starts as an empty list.
 */
using System.Collections.Generic;

namespace PluginCore.RPC.Models.ClashModels
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ClashResultModel
	{
		public string Description;
		public string ClashGuid;
		public string ClashName;
		public System.DateTime CreationDate;
		public string CreationAuthor;
		public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
		public string LocationName;
		public int BuildingBase;
		public int BuildingID;
		public string ApprovedBy;
		public string AssingedTo;
		public ClashResultStatus ClashStatus;
	}
}
