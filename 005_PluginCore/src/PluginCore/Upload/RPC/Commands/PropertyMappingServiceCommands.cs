/*
 * Exposes property mapping over RPC by forwarding every call to one PropertyMappingHost given at
 * construction. The members read the mapping files, the source properties and targets, and
 * per-file property values, and they commit changes. Every result comes straight from the host.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    internal class PropertyMappingServiceCommands :
        CommandModuleBase, IPropertyMappingCommands
    {
        private readonly PropertyMappingHost _instance;

        internal PropertyMappingServiceCommands(PropertyMappingHost instance)
        {
            _instance = instance;
        }

        /// <summary>
        /// Differs from the discipline class's namespace, although both implement the same property
        /// mapping interface.
        /// </summary>
        public override string CommandsNamespace => "hostPropertyMapping";

        public List<PluginWeb_File> GetMappingFiles()
        {
            return _instance.GetFiles();
        }

        public List<KeyValueIntString> GetSourceProperties()
        {
            return _instance.GetSourceProperties();
        }

        // Used for PropertyMapping
        public List<KeyValueIntString> GetPropertyMappingTargets()
        {
            return _instance.GetPropertyMappingTargets();
        }

        //used for PropertyMapping
        public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges)
        {
            return _instance.CommitPropertyMapping(propertyChanges);
        }

        public string GetPropertyValueForFile(string fileGuid, int propertyId)
        {
            // Looks up a single value for the file named by the guid string and property id;
            // GetPropertyValuesForFile below returns a list of KeyValueIntString for the file
            // instead.
            return _instance.GetPropertyValueForFile(fileGuid, propertyId);
        }

        public List<KeyValueIntString> GetPropertyValuesForFile(string fileGuid)
        {
            return _instance.GetPropertyValuesForFile(fileGuid);
        }
    }
}
