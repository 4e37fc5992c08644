/*
 * Plain data shapes passed over the RPC layer: a site with its application types and rights ID, a
 * project's comment status with its display color, ordering and default and deleted flags, and a
 * comment entry that can be linked to a task. None carries behavior, and every member is an
 * auto-property.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewSite
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public List<ViewSiteApplicationTypeEnum> Applications { get; set; }

        public int AdminSiteRightsID { get; set; }

        /// <summary>
        /// Marked as not required for data-contract serialization, so a payload without this member
        /// still deserializes and the property stays null.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string ProxyUrl { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class WEB_CommentStatus
    {
        public int ID { get; set; }
        public int ProjectID { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public int Ordering { get; set; }
        public CommentStatusTypeEnum CommentStatusType { get; set; }
        public bool IsDefault { get; set; }
        public bool IsDeleted { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class WEB_TaskLinkItem
    {
        public int CommentID { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public bool Linked { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public CommentTypeUsageEnum TypeUsage { get; set; }
    }
}
