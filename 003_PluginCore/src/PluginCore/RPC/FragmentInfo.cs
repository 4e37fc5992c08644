using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using PluginCore.RPC.Models;
using PluginCore.RPC;
using PluginCore.RPC.Models.ClashModels;
namespace PluginCore.RPC
{
    /// <summary>
    /// Represents a Xeokit BIM Fragment (geometry + metadata).
    /// https://github.com/xeokit/xeokit-bim/wiki/Model-Fragments
    /// The class is stripped down due to limitations of the RPC API. Its purpose is to encapsulate the datastructure of JSON objects being sent back and forth.
    /// </summary>
    [ComVisible(false)]
    public class FragmentInfo
    {

        /// <summary>
        /// FileID, GeometrySelection and BoundingVolume travel as plain strings, so the format
        /// rules in the property comments are kept by callers, not checked here.
        /// </summary>
        private string _FileID;
        /// <summary>
        /// Raw fragment bytes; a null array means no payload was attached.
        /// </summary>
        private byte[] _FileData;
        private string _GeometrySelection;
        private string _BoundingVolume;
        /// <summary>
        /// RoomCount, PolygonCount and GrossPolygonCount default to zero when the sender omits
        /// them.
        /// </summary>
        private int _RoomCount;
        private int _PolygonCount;
        /// <summary>
        /// Only one fragment per payload is expected to carry true; the class does not enforce it.
        /// </summary>
        private bool _IsMainFile;

        private int _GrossPolygonCount;
        private string _PayloadGuid;
        private DrawingInfo _Drawing;

        /// <summary>
        /// Guid identifying a fragment
        /// </summary>
        public string FileID
        { get { return _FileID; } set { _FileID = value; } }

        /// <summary>
        /// Actual fragment data - binary
        /// </summary>
        public byte[] FileData
        { get { return _FileData; } set { _FileData = value; } }

        /// <summary>
        /// Pipe separated string of selected Revit elements (geometry positive selection)
        /// NEGATIVE selection currently not supported!!
        /// </summary>
        public string GeometrySelection
        { get { return _GeometrySelection; } set { _GeometrySelection = value; } }

        /// <summary>
        /// List of boundaries that XEOKIT understands, XYZ minXYZ, maxXYZ - format "1,2,3,4,5,6"
        /// </summary>
        public string BoundingVolume
        { get { return _BoundingVolume; } set { _BoundingVolume = value; } }


        /// <summary>
        /// Represents number of starting locations points
        /// </summary>
        public int RoomCount
        { get { return _RoomCount; } set { _RoomCount = value; } }


        /// <summary>
        /// Number of distinct meshes being sent.
        /// </summary>
        public int PolygonCount
        { get { return _PolygonCount; } set { _PolygonCount = value; } }


        /// <summary>
        /// Represents the main file in the payload for rendering. Other file serve the role of 2D annotation additions. 
        /// </summary>
        public bool IsMainFile
        { get { return _IsMainFile; } set { _IsMainFile = value; } }

        /// <summary>
        /// DataMember only marks this optional for data-contract serialization; the class has no
        /// DataContract, so other members stay serialized as usual.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int GrossPolygonCount
        { get { return _GrossPolygonCount; } set { _GrossPolygonCount = value; } }

        [DataMember(IsRequired = false)]
        public string PayloadGuid
        { get { return _PayloadGuid; } set { _PayloadGuid = value; } }

        /// <summary>
        /// May be null when the fragment carries no drawing; consumers must check before use.
        /// </summary>
        [DataMember(IsRequired = false)]
        public DrawingInfo Drawing
        { get { return _Drawing; } set { _Drawing = value; } }



    }
}
