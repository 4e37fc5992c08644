/*
 * Exposes a discipline mapping service to the RPC layer under the
 * "DisciplineMappingServiceCommands" namespace and forwards most calls unchanged to the wrapped
 * IDisciplineMappingService. It fills two roles at once: the property mapping command contract,
 * and a commit handler for discipline selections. Discipline lists, property mapping and the
 * load-and-commit cycle therefore all reach the same service instance. Initialize loads the stored
 * selection, and Commit writes one back.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.Commands
{
    internal class DisciplineMappingServiceCommands
        : CommandModuleBase,
            IPropertyMappingService2,
            ICommitHandler<PluginWeb_DisciplineSelection, PluginWeb_DisciplineSelection>
    {
        private readonly IDisciplineMappingService _instance;

        /// <summary>
        /// Every forwarding member below reads this one injected service, so it must be supplied
        /// before any command is called.
        /// </summary>
        internal DisciplineMappingServiceCommands(IDisciplineMappingService instance) =>
            _instance = instance;

        public override string CommandsNamespace => "DisciplineMappingServiceCommands";

        public List<string> GetAllDisciplines()
        {
            return _instance.GetAllDisciplines();
        }

        public void Commit(PluginWeb_DisciplineSelection obj)
        {
            _instance.Commit(obj);
        }

        /// <summary>
        /// Returns true for any selection, null included, so this wrapper never rejects a commit;
        /// any checks must happen inside the service's Commit.
        /// </summary>
        public bool CanCommit(PluginWeb_DisciplineSelection obj) => true;

        /// <summary>
        /// Falls back to a default when Load returns null. The default uses a constant discipline
        /// with an empty value and a non-constant, blank sub-discipline, so the caller always gets
        /// an object and never null.
        /// </summary>
        public PluginWeb_DisciplineSelection Initialize() =>
            _instance.Load()
            ?? new PluginWeb_DisciplineSelection
            {
                Discipline = string.Empty,
                SubDiscipline = string.Empty,
                ConstantDiscipline = true,
                ConstantSubDiscipline = false,
                BlankSubDiscipline = true,
                ConstantValueDiscipline = string.Empty,
                ConstantValueSubDiscipline = string.Empty
            };

        /// <summary>
        /// Always builds a new empty list, so this mapping offers no extra setup columns and never
        /// calls the service.
        /// </summary>
        public List<PluginWeb_CustomColumn> GetSetupColumns()
        {
            return new List<PluginWeb_CustomColumn>();
        }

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

        public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges) =>
            _instance.CommitPropertyMapping(propertyChanges);

        public string GetPropertyValueForFile(string fileGuid, int propertyId) => _instance.GetPropertyValueForFile(fileGuid, propertyId);

        public List<KeyValueIntString> GetPropertyValuesForFile(string fileGuid) => _instance.GetPropertyValuesForFile(fileGuid);
    }
}
