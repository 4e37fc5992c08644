/*
 * Holds one clash record: its text fields, creator and date, building ids, assignee, approver and
 * status, plus lists of locations and photos.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models.ClashModels
{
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
		/// Both lists start empty, so a new instance has non-null Location and Photo until a caller
		/// reassigns them.
		/// </summary>
		public ClashResult()
		{
			Location = new List<LocationModel>();
			Photo = new List<PostTaskPhoto>();
		}
	}
}
