/*
 * Carries one error report as settable fields: exception details, optional project and site-rights
 * IDs, custom and user messages, plugin name and version, and a critical flag.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class PririLorErrorLogEntry
  {
    public string errorTrackingID { get; set; }

    /// <summary>
    /// Nullable, so an entry can be sent without a project.
    /// </summary>
    public int? ProjectID { get; set; }

    public int? SiteRightsID { get; set; }

    public string ExceptionMessage { get; set; }

    public string ExceptionType { get; set; }

    public string StackTrace { get; set; }

    public string CustomMessage { get; set; }

    public string UserMessage { get; set; }

    public string Plugin { get; set; }

    public string PluginVersion { get; set; }

    public bool IsCritical { get; set; }

  }
}
