/*
 * Describes one level as an RPC data object: an external id, a name, an elevation, a flag for
 * whether a 3D view exists, an optional default drawing id and a user type. All members are plain
 * properties with no validation.
 */
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using System.Net.Http;
using Revit = Autodesk.Revit.DB;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using PluginCore.RPC.Models;
using PluginCore.RPC;
using PluginCore.RPC.Models.ClashModels;
namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class LevelInfo
    {

        string _externalID;
        string _name;
        double _elevation;
        bool _has3D;


		
		private string _defaultDrawingExternalID;

        /// <summary>
        /// Marked as not required, so a payload may omit it, and it then keeps its default of null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string DefaultDrawingExternalID { get { return _defaultDrawingExternalID; } set { _defaultDrawingExternalID = value; } }
		
		private LevelUserTypeEnum _userType;

        /// <summary>
        /// Also optional; when it is not set it holds the zero value of LevelUserTypeEnum.
        /// </summary>
        [DataMember(IsRequired = false)]
        public LevelUserTypeEnum UserType { get { return _userType; } set { _userType = value; } }

		public string ExternalID { get { return _externalID; } set { _externalID = value; } }
        public string Name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// Stored as a double with no unit conversion here, so the unit is whatever the sender
        /// uses.
        /// </summary>
        public double Elevation { get { return _elevation; } set { _elevation = value; } }

        /// <summary>
        /// Flag whether we have a 3D view of this level.
        /// </summary>
        public bool Has3D { get { return _has3D; } set { _has3D = value; } }

    }
}
