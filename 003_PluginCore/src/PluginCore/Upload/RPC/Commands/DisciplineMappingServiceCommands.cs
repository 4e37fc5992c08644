/*
 * Exposes a DisciplineMappingService to command callers under the "mappingService" namespace, both
 * as a property-mapping provider and as a step handler for a discipline selection. Most members
 * pass their arguments to the wrapped service and return its result unchanged. Initialize,
 * CanCommit and GetSetupColumns do their own work. Initialize returns the service's stored
 * selection, or a built-in default when there is none. CanCommit accepts any selection, so every
 * selection reaches Commit, which hands it to CommitSelection.
 */
using PluginCore.RPC;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    internal class DisciplineMappingServiceCommands : PluginCommandBase, IPropertyMappingProvider, IStepHandler<PluginWeb_DisciplineSelection, PluginWeb_DisciplineSelection>
    {
        /// <summary>
        /// The wrapped service, set once in the constructor and read by every forwarding member.
        /// </summary>
        private readonly DisciplineMappingService _instance;

        internal DisciplineMappingServiceCommands(DisciplineMappingService instance)
        {
            _instance = instance;
        }

        /// <summary>
        /// The same namespace string is returned by the level and property mapping command classes.
        /// </summary>
        public override string CommandsNamespace => "mappingService";

        public List<string> GetAllDisciplines()
        {
            return _instance.GetAllDisciplines();
        }

        public void Commit(PluginWeb_DisciplineSelection obj)
        {
            _instance.CommitSelection(obj);
        }

        /// <summary>
        /// Always true, whatever obj holds, including null, so validation of the selection is left
        /// to the service when it commits.
        /// </summary>
        public bool CanCommit(PluginWeb_DisciplineSelection obj)
        {
            return true;
        }

        public PluginWeb_DisciplineSelection Initialize()
        {
            var currentDisciplines = _instance.GetCurrentSelection();
            // A null result means the service has no selection yet, so the default below is used.
            if (currentDisciplines != null)
            {
                return currentDisciplines;
            }
            // The default takes the discipline from a constant value that is still empty, and
            // leaves the subdiscipline blank rather than constant.
            var defaultDisciplineSelection = new PluginWeb_DisciplineSelection
            {
                Discipline = string.Empty,
                SubDiscipline = string.Empty,
                ConstantDiscipline = true,
                ConstantSubDiscipline = false,
                BlankSubDiscipline = true,
                ConstantValueDiscipline = string.Empty,
                ConstantValueSubDiscipline = string.Empty
            };
            return defaultDisciplineSelection;
        }

        public List<PluginWeb_CustomColumn> GetSetupColumns()
        {
            // A new empty list is returned on each call, so this provider adds no setup columns.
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

        public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges)
        {
            return _instance.CommitPropertyMapping(propertyChanges);
        }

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
