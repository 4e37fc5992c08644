/*
 * Plain data record for a task link item keyed by comment ID, with display text, link state,
 * status and usage type.
 */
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
