/*
 * Exposes property-mapping operations under the "PropertyMappingService" name by forwarding each
 * call unchanged to an IPropertyMappingHost given at construction. Reads of files, source
 * properties, targets and per-file values go through the one readonly host reference, and so does
 * the single write, CommitPropertyMapping. The class keeps no state of its own, so ordering and
 * validation rest with the host.
 */
using PluginCore.RPC;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    /// <summary>
    /// Exposes methods of PropertyMappingService to JavaScript
    /// </summary>
    /// <remarks>
    /// RPCUtils.fetch("PropertyMappingService.GetMappingFiles");
    /// Developers: If method is called from JavaScript and has parameters or return values, they must be mono types.
    /// </remarks>
    class PropertyMappingServiceCommands : CommandModuleBase, IPropertyMappingService
    {
        internal PropertyMappingServiceCommands(IPropertyMappingHost instance)
        {
            _instance = instance;
        }
        private readonly IPropertyMappingHost _instance;

        public override string CommandsNamespace => "PropertyMappingService";

        #region methods
        public List<PluginWeb_File> GetMappingFiles()
        {
            return _instance.GetMappingFiles();
        }

        public List<KeyValueIntString> GetSourceProperties()
        {
            return _instance.GetSourceProperties();
        }

        public List<KeyValueIntString> GetPropertyMappingTargets()
        {
            return _instance.GetPropertyMappingTargets();
        }

        /// <summary>
        /// The host's boolean result is returned as is; this layer adds no retry or rollback when
        /// it reports false.
        /// </summary>
        public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges)
        {
            return _instance.CommitPropertyMapping(propertyChanges);
        }

        /// <summary>
        /// The file identifier string is passed through without parsing, so an ill-formed value
        /// reaches the host untouched.
        /// </summary>
        public string GetPropertyValueForFile(string fileGuid, int propertyId)
        {
            return _instance.GetPropertyValueForFile(fileGuid, propertyId);  
        }

        public List<KeyValueIntString> GetPropertyValuesForFile(string fileGuid)
        {
            return _instance.GetPropertyValuesForFile(fileGuid);
 
        }

        #endregion
    }
}
