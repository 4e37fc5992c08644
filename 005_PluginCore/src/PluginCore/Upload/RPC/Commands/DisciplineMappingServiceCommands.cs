/*
 * Exposes discipline selection and property mapping to an RPC caller by forwarding each call to
 * one DisciplineMappingHost given at construction. Initialize supplies the starting selection and
 * Commit sends the edited selection back to the host. The property mapping members pass file,
 * property and value requests straight through. The class keeps no state of its own beyond the
 * host reference, so any rules on call order come from the host.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    internal class DisciplineMappingServiceCommands : CommandModuleBase, IPropertyMappingCommands,
            ICommands<PluginWeb_DisciplineSelection, PluginWeb_DisciplineSelection>
    {
        private readonly DisciplineMappingHost _instance;

        internal DisciplineMappingServiceCommands(DisciplineMappingHost instance)
        {
            _instance = instance;
        }

        /// <summary>
        /// Namespace string reported to the base class; each command class in this group returns
        /// its own value.
        /// </summary>
        public override string CommandsNamespace => "hostDisciplineMapping";

        public List<string> GetAllDisciplines()
        {
            return _instance.GetAllDisciplines();
        }

        public void Commit(PluginWeb_DisciplineSelection obj)
        {
            _instance.CommitDisciplineSelection(obj);
        }

        /// <summary>
        /// Returns true for any input, including null, so this check never holds back a Commit.
        /// </summary>
        public bool CanCommit(PluginWeb_DisciplineSelection obj)
        {
            return true;
        }

        public PluginWeb_DisciplineSelection Initialize()
        {
            var savedPropertyMap = _instance.InitializeDisciplineSelection();

            // When the host returns a selection it is used unchanged; only a null result falls
            // through to the defaults below.
            if (savedPropertyMap != null)
            {
                return savedPropertyMap;
            }

            // Defaults to a constant discipline and a blank sub-discipline, with every text field
            // set to an empty string.
            var defaultPropertyMap = new PluginWeb_DisciplineSelection()
            {
                Discipline = string.Empty,
                SubDiscipline = string.Empty,
                ConstantDiscipline = true,
                ConstantSubDiscipline = false,
                BlankSubDiscipline = true,
                ConstantValueDiscipline = string.Empty,
                ConstantValueSubDiscipline = string.Empty
            };

            return defaultPropertyMap;
        }

        public List<PluginWeb_CustomColumn> GetSetupColumns()
        {
            // Returns a new empty list on each call, so callers get no setup columns from this
            // class.
            return new List<PluginWeb_CustomColumn>();
        }

        public List<PluginWeb_File> GetMappingFiles()
        {
            return _instance.GetFiles();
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
