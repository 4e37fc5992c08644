/*
 * Bundles a list of view levels and a list of elevation mappings into one RPC object. Neither list
 * is created here, so both stay null until assigned, and callers must check before iterating.
 */
using System.Collections.Generic;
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
    public class LevelMapping
    {


        private List<ViewLevel> _levels;
        private List<ResponseLevelsElevationMapping> _elevationMappings;

        public List<ViewLevel> Levels { get { return _levels; } set { _levels = value; } }
        public List<ResponseLevelsElevationMapping> ElevationMappings { get { return _elevationMappings; } set { _elevationMappings = value; } }

    }
}
