/*
 * Holds one clash record: description, identifiers, author, creation date, status, building
 * numbers, and lists of locations and photos.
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
        /// Starts both lists empty so callers can add to them without null checks; every other
        /// reference field stays null.
        /// </summary>
        public ClashResult()
        {
            Location = new List<LocationModel>();
            Photo = new List<PostTaskPhoto>();
        }
    }
}
