/*
 * Holds one file fragment for RPC transfer: its raw bytes, its selection and bounding text, its
 * room and polygon counts, and an optional drawing.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class FragmentInfo
  {
    public string FileID { get; set; }

    public byte[] FileData { get; set; }

    public string GeometrySelection { get; set; }

    public string BoundingVolume { get; set; }

    public int RoomCount { get; set; }

    public int PolygonCount { get; set; }

    public bool IsMainFile { get; set; }

    /// <summary>
    /// This member and the two after it are marked as not required, so serialized data may leave
    /// them out.
    /// </summary>
    [DataMember(IsRequired = false)]
    public int GrossPolygonCount { get; set; }

    [DataMember(IsRequired = false)]
    public string PayloadGuid { get; set; }

    [DataMember(IsRequired = false)]
    public DrawingInfo Drawing { get; set; }
  }
}
