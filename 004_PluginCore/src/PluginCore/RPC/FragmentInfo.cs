/*
 * A data object for one file fragment, carrying its ID, raw bytes, selection and bounding text,
 * and room, polygon and main-file details. It can also hold an optional gross polygon count, a
 * payload GUID and a DrawingInfo.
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
        /// This member and the two after it carry DataMember(IsRequired = false), which marks them
        /// as optional for a serializer that honors that attribute; the earlier members have no
        /// such marker.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int GrossPolygonCount { get; set; }
        [DataMember(IsRequired = false)]
        public string PayloadGuid { get; set; }
        [DataMember(IsRequired = false)]
        public DrawingInfo Drawing { get; set; }
    }
}
