/*
 * Publishes property mapping operations to the RPC layer under the
 * "PropertyMappingServiceCommands" namespace, forwarding each call unchanged to the wrapped
 * IPropertyMappingService. It implements the same property mapping contract as the discipline
 * commands, but has no commit handler and no discipline members. Files, source properties and
 * mapping targets come from the service as lists.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.Commands
{
    internal class PropertyMappingServiceCommands
        : CommandModuleBase,
            IPropertyMappingService2
    {
        private readonly IPropertyMappingService _instance;

        internal PropertyMappingServiceCommands(IPropertyMappingService instance) =>
            _instance = instance;

        public override string CommandsNamespace => "PropertyMappingServiceCommands";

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
        /// Passes the service's boolean result straight back to the caller.
        /// </summary>
        public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges) =>
            _instance.CommitPropertyMapping(propertyChanges);

        public string GetPropertyValueForFile(string fileGuid, int propertyId) => _instance.GetPropertyValueForFile(fileGuid, propertyId);

        /// <summary>
        /// Returns every property of the file identified by fileGuid as id-to-string pairs.
        /// </summary>
        public List<KeyValueIntString> GetPropertyValuesForFile(string fileGuid) =>
            _instance.GetPropertyValuesForFile(fileGuid);
    }
}
