/*
 * Holds a single 2D point as float X and Y. A float keeps about seven significant digits, so large
 * coordinates lose their fractional precision.
 */
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.InteropServices;
using PluginCore.RPC.Models;
using PluginCore.RPC;
using PluginCore.RPC.Models.ClashModels;
namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class MarkupCoordinate
    {

        float _x;
        float _y;

        public float X { get { return _x; } set { _x = value; } }
        public float Y { get { return _y; } set { _y = value; } }

    }
}
