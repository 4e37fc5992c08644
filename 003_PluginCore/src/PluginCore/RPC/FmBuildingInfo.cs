/*
 * Holds one building record as plain get/set properties over private fields, with no validation or
 * logic, so any value a caller or deserializer assigns is kept as is.
 */
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.InteropServices;
using PluginCore.Models;
using PluginCore.RPC.Models;
using PluginCore.RPC;
using PluginCore.RPC.Models.ClashModels;
namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class FmBuildingInfo
    {

        string _location;
        string _estate;
        string _name;
        string _address;
        int _masterId;
        /// <summary>
        /// Nullable, so an absent base id can be told apart from 0, unlike MasterId, which defaults
        /// to 0.
        /// </summary>
        int? _bimBuildingBaseId;

        public string Location { get { return _location; } set { _location = value; } }
        public string Estate { get { return _estate; } set { _estate = value; } }
        public string Name { get { return _name; } set { _name = value; } }
        public string Address { get { return _address; } set { _address = value; } }
        public int MasterId { get { return _masterId; } set { _masterId = value; } }
        public int? BimBuildingBaseId { get { return _bimBuildingBaseId; } set { _bimBuildingBaseId = value; } }



    }
}
