/*
 * Exposes a PropertyMappingService under the "mappingService" namespace as a property-mapping
 * provider. Each member passes its arguments straight to the same-named service method and returns
 * its result unchanged. The provider members match those on the discipline command class, which
 * forwards them to its own service.
 */
using PluginCore.RPC;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    internal class PropertyMappingServiceCommands : PluginCommandBase, IPropertyMappingProvider
    {
        /// <summary>
        /// The wrapped service, assigned once in the constructor.
        /// </summary>
        private readonly PropertyMappingService _instance;
        internal PropertyMappingServiceCommands(PropertyMappingService instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace => "mappingService";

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
        /// The boolean result comes from the service and is passed back to the caller without
        /// further checks.
        /// </summary>
        public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges)
        {
            return _instance.CommitPropertyMapping(propertyChanges);
        }

        /// <summary>
        /// The file is identified by its GUID string and the property by its integer id, both
        /// passed through as given.
        /// </summary>
        public string GetPropertyValueForFile(string fileGuid, int propertyId)
        {
            return _instance.GetPropertyValueForFile(fileGuid, propertyId);
        }

        public List<KeyValueIntString> GetPropertyValuesForFile(string fileGuid)
        {
            return _instance.GetPropertyValuesForFile(fileGuid);
        }
    }
}
