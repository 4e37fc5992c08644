/*
 * Plain data holder describing a comment as a linkable task item: title, type, status,
 * description, usage kind, and whether it is linked.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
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
