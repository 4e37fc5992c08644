/*
 * Exposes property mapping operations through the mapping-file command set and forwards every call
 * unchanged to a PropertyMappingServiceEndpoint. Files, source properties and mapping targets come
 * straight from the endpoint. Committing a change list returns only the endpoint's validation
 * result. The per-file lookups take a file GUID, plus a property id when a single value is
 * resolved.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.Commands
{
    internal class PropertyMappingServiceCommands : CommandModuleBase, IMappingFileCommands
    {
        private readonly PropertyMappingServiceEndpoint _instance;

        internal PropertyMappingServiceCommands(PropertyMappingServiceEndpoint instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace { get { return "PluginCore.Upload.Commands.DisciplineMapping"; } }

        public List<PluginWeb_File> GetMappingFiles()
        {
            return _instance.GetFiles();
        }

        public List<KeyValueIntString> GetSourceProperties()
        {
            return _instance.CollectKeyValues();
        }

        public List<KeyValueIntString> GetPropertyMappingTargets()
        {
            // Targets are the endpoint's unique key-value pairs, including any that carry
            // warnings.
            return _instance.GetUniqueKeyValuesWithWarnings();
        }

        public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges)
        {
            // The result is the endpoint's validation verdict, and nothing else is persisted by
            // this method.
            return _instance.ValidatePropertyChanges(propertyChanges);
        }

        public string GetPropertyValueForFile(string fileGuid, int propertyId)
        {
            // The single value for one property of one file is resolved by name through the
            // endpoint.
            return _instance.ResolveName(fileGuid, propertyId);
        }

        public List<KeyValueIntString> GetPropertyValuesForFile(string fileGuid)
        {
            return _instance.GetKeyValues(fileGuid);
        }
    }
}
