/*
 * Holds one clash result for RPC transfer, with its author, status, building IDs, locations and
 * attached photos.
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
    /// Both lists start empty rather than null, so callers can add to them without first checking
    /// for null.
    /// </summary>
    public ClashResult()
    {
      this.Location = new List<LocationModel>();
      this.Photo = new List<PostTaskPhoto>();
    }
  }
}
