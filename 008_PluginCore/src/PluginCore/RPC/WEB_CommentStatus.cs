/*
 * Plain data holder for one comment status of a project, with a display name, color, sort
 * position, status type, and default and deleted flags.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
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
}
