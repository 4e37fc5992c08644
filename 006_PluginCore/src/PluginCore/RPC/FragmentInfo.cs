/*
 * Carries one file fragment across the RPC layer: its raw bytes, descriptive strings and counts,
 * and a flag marking the main file. Every member is a plain get/set pair with no validation.
 * ComVisible(false) keeps the type hidden from COM.
 */
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class FragmentInfo
    {
        private string fileID;
        private byte[] fileData;
        private string geometrySelection;
        private string boundingVolume;
        private int roomCount;
        private int polygonCount;
        private bool isMainFile;
        private int grossPolygonCount;
        private string payloadGuid;

        public string FileID { get => fileID; set => fileID = value; }
        /// <summary>
        /// The getter returns the stored array itself, not a copy, so changes made through the
        /// returned reference show up in this object.
        /// </summary>
        public byte[] FileData { get => fileData; set => fileData = value; }
        public string GeometrySelection { get => geometrySelection; set => geometrySelection = value; }
        public string BoundingVolume { get => boundingVolume; set => boundingVolume = value; }
        public int RoomCount { get => roomCount; set => roomCount = value; }
        public int PolygonCount { get => polygonCount; set => polygonCount = value; }
        public bool IsMainFile { get => isMainFile; set => isMainFile = value; }

        /// <summary>
        /// Marked optional with default values emitted, so a count of 0 is still written rather
        /// than skipped.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        public int GrossPolygonCount { get => grossPolygonCount; set => grossPolygonCount = value; }

        [DataMember(IsRequired = false)]
        public string PayloadGuid { get => payloadGuid; set => payloadGuid = value; }
        
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        public DrawingInfo Drawing { get => drawing; set => drawing = value; }
        private DrawingInfo drawing;
    }
}
