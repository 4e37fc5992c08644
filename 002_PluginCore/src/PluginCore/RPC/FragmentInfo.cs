/*
 * Describes one file fragment as a mutable record holding the raw file bytes, counts, selection
 * and bounding strings, a main-file flag and an optional drawing. Properties pass values straight
 * to and from their fields, and the last three members are marked optional for data-contract
 * serialization.
 */
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class FragmentInfo
    {
        private string _FileID;
        /// <summary>
        /// Exposed through FileData rather than a property of its own name; the getter hands back
        /// this same array, so edits made through it change the fragment's stored bytes.
        /// </summary>
        private byte[] _File;
        private string _GeometrySelection;
        private string _BoundingVolume;
        private int _RoomCount;
        private int _PolygonCount;
        private bool _IsMainFile;

        private int _GrossPolygonCount;
        private string _PayloadGuid;
        private DrawingInfo _Drawing;

        public string FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }


        public byte[] FileData
        {
            get { return _File; }
            set { _File = value; }
        }

        public string GeometrySelection
        {
            get { return _GeometrySelection; }
            set { _GeometrySelection = value; }
        }

        public string BoundingVolume
        {
            get { return _BoundingVolume; }
            set { _BoundingVolume = value; }
        }

        public int RoomCount
        {
            get { return _RoomCount; }
            set { _RoomCount = value; }
        }
    
        public int PolygonCount
        {
            get { return _PolygonCount; }
            set { _PolygonCount = value; }
        }

        public bool IsMainFile
        {
            get { return _IsMainFile; }
            set { _IsMainFile = value; }
        }

		/// <summary>
		/// IsRequired = false declares this member optional, so incoming data without it leaves the
		/// default: 0 here, and null for PayloadGuid and Drawing below.
		/// </summary>
		[DataMember(IsRequired = false)]
		public int GrossPolygonCount
		{
			get { return _GrossPolygonCount; }
			set { _GrossPolygonCount = value; }
		}

		[DataMember(IsRequired = false)]
		public string PayloadGuid
		{
			get { return _PayloadGuid; }
			set { _PayloadGuid = value; }
		}

		[DataMember(IsRequired = false)]
		public DrawingInfo Drawing
		{
			get { return _Drawing; }
			set { _Drawing = value; }
		}
    }
}
