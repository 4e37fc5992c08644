/*
 * Holds a clash record like ClashResult, but with BoxCommentLocationModel locations and no photo
 * list or project setting.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models.ClashModels
{
	[ComVisible(false)]
	public class ClashResultModel
	{
		public string Description;

		public string ClashGuid;

		public string ClashName;

		public DateTime CreationDate;

		public string CreationAuthor;

		/// <summary>
		/// Initialized inline, so Location is empty rather than null on a new instance.
		/// </summary>
		public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();

		public string LocationName;

		public int BuildingBase;

		public int BuildingID;

		public string ApprovedBy;

		public string AssingedTo;

		public ClashResultStatus ClashStatus;
	}
}
