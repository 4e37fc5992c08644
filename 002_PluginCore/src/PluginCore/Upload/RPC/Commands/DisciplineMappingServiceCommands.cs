/*
 * Exposes discipline mapping operations as RPC commands and forwards each call to a wrapped
 * DisciplineMappingService. The class serves two roles: the mapping-file command set (files,
 * source properties, targets, per-file values) and a commit handler for a discipline selection. In
 * that commit flow, Initialize supplies the starting selection, CanCommit accepts anything, and
 * Commit hands the selection back to the service through ApplySelection.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.Commands
{
    internal class DisciplineMappingServiceCommands : CommandModuleBase, IMappingFileCommands, ICommitHandler<PluginWeb_DisciplineSelection, PluginWeb_DisciplineSelection>
    {
        private readonly DisciplineMappingService _instance;

        internal DisciplineMappingServiceCommands(DisciplineMappingService instance)
        {
            _instance = instance;
        }

        /// <summary>
        /// LevelMappingServiceCommands and PropertyMappingServiceCommands return this same
        /// namespace string.
        /// </summary>
        public override string CommandsNamespace { get { return "PluginCore.Upload.Commands.DisciplineMapping"; } }


        public List<string> GetAllDisciplines()
        {
            return _instance.GetDisciplineNames();
        }

        public void Commit(PluginWeb_DisciplineSelection obj)
        {
            _instance.ApplySelection(obj);
        }

        public bool CanCommit(PluginWeb_DisciplineSelection obj)
        {
            // Always true, so every selection, including null, reaches Commit without any check at
            // this level.
            return true;
        }

        public PluginWeb_DisciplineSelection Initialize()
        {
            // A stored selection wins, and the default below is built only when GetSelection
            // returns null.
            var fromSettings = _instance.GetSelection();
            if (fromSettings != null)
                return fromSettings;

            // The default treats the discipline as a constant and leaves the sub-discipline blank,
            // with every text value set to an empty string.
            var data = new PluginWeb_DisciplineSelection()
            {
                Discipline = string.Empty,
                SubDiscipline = string.Empty,

                ConstantDiscipline = true,
                ConstantSubDiscipline = false,
                BlankSubDiscipline = true,

                ConstantValueDiscipline = string.Empty,
                ConstantValueSubDiscipline = string.Empty,
            };

            return data;
        }

        public List<PluginWeb_CustomColumn> GetSetupColumns()
        {
            // A new empty list is returned on each call, so this mapping adds no setup columns.
            return new List<PluginWeb_CustomColumn>();
        }

        public List<PluginWeb_File> GetMappingFiles()
        {
            return _instance.GetDrawingFiles();
        }

        public List<KeyValueIntString> GetSourceProperties()
        {
            return _instance.GetDefaultOptions();
        }

        public List<KeyValueIntString> GetPropertyMappingTargets()
        {
            return _instance.GetEnabledEntries();
        }

        public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges)
        {
            // The service's validation result is the whole commit outcome, and nothing else is
            // applied here.
            return _instance.ValidateChanges(propertyChanges);
        }

        public string GetPropertyValueForFile(string fileGuid, int propertyId)
        {
            return _instance.ResolveDiscipline(fileGuid, propertyId);
        }

        public List<KeyValueIntString> GetPropertyValuesForFile(string fileGuid)
        {
            return _instance.LookupKeyValues(fileGuid);
        }
    }
}
