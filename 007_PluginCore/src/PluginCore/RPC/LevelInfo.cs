/*
 * Describes one level for RPC transfer: its external ID, its name, its elevation and whether it
 * has 3D content.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class LevelInfo
  {
    public string ExternalID { get; set; }

    public string Name { get; set; }

    public double Elevation { get; set; }

    public bool Has3D { get; set; }

    /// <summary>
    /// This member and UserType are marked as not required in serialized data.
    /// </summary>
    [DataMember(IsRequired = false)]
    public string DefaultDrawingExternalID { get; set; }

    [DataMember(IsRequired = false)]
    public LevelUserTypeEnum UserType { get; set; }
  }
}
