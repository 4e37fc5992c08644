/*
 * Carries one clash record as public fields, covering its status, assignees, locations and
 * attached photos. Other reference fields start as null, and CreationDate starts at the default
 * DateTime.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.InteropServices;
using PluginCore.Models;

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
        public List <PostTaskPhoto> Photo;
        public string LocationName;


        public ProjectSetting boxCommentProjectSetting;


        public int BuildingBase;
        public int BuildingID;
        public string ApprovedBy;
        public string AssingedTo;
        public ClashResultStatus ClashStatus;

        /// <summary>
        /// Creates empty Location and Photo lists so that callers can add items without a null
        /// check.
        /// </summary>
        public ClashResult()
        {
            Location = new List<LocationModel>();
            Photo = new List<PostTaskPhoto>();
        }
    }
}
