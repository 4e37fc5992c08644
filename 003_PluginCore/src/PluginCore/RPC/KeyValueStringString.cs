/*
 * Pairs a string key with a string value, the same members as KeyValueShared. Because the two are
 * distinct classes, a value of one must be copied field by field to become the other.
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
    public class KeyValueStringString
    {

        string _key;
        string _value;

        public string Key { get { return _key; } set { _key = value; } }
        public string Value { get { return _value; } set { _value = value; } }

    }
}
