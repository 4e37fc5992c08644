using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;
using System.Windows;
using PluginCore.Interfaces;
using System.ServiceModel;
using PluginCore.RPC;

namespace PluginCore.Interfaces
{
    /// <summary>
    /// Inherit from this interface to implement all model validation commands
    /// </summary>
    internal interface IModelValidationCommands
    {
        /// <summary>
        /// The request is passed as a raw string and parsed by the implementer.
        /// </summary>
        void Clash(string request);
    }
}
