/*
 * Forwards discipline-selection and property-mapping calls from the web layer to an
 * IDisciplineMappingHost given at construction. The class holds no state besides that host
 * reference. Initialize, CanCommit and Commit form a read, check and write cycle for one
 * PluginWeb_DisciplineSelection. Initialize falls back to a built-in default when the host has
 * none stored. The property-mapping members pass their arguments and results through unchanged.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using PluginCore.Shared.Services;

namespace PluginCore.Upload.RPC.Commands
{
    /// <summary>
    /// Exposes methods of and DisciplineMappingService to JavaScript
    /// </summary>
    /// <remarks>
    /// RPCUtils.fetch("DisciplineMappingService.GetAllDisciplines");
    /// Developers: If method is called from JavaScript and has parameters or return values, they must be mono types.
    /// </remarks>
    class DisciplineMappingServiceCommands : CommandModuleBase, IPropertyMappingService,
        ICommitter<PluginWeb_DisciplineSelection, PluginWeb_DisciplineSelection>
    {
        internal DisciplineMappingServiceCommands(IDisciplineMappingHost instance)
        {
            _instance = instance;
        }

        /// <summary>
        /// Set once in the constructor and never replaced; every member except GetSetupColumns and
        /// CanCommit reads through it, so a null host only fails at the first such call.
        /// </summary>
        private readonly IDisciplineMappingHost _instance;

        /// <summary>
        /// Name under which this module's methods are addressed from JavaScript, as in the fetch
        /// example above.
        /// </summary>
        public override string CommandsNamespace => "DisciplineMappingService";


        #region methods

        public List<string> GetAllDisciplines()
        {
            return _instance.GetDesignDataCatagoriesForSelectedModels();
        }

        public void Commit(PluginWeb_DisciplineSelection obj)
        {
            _instance.setDisciplineDefault(obj);
        }

        /// <summary>
        /// The argument is ignored and the result is always true, so no selection is rejected here;
        /// any validation has to happen in the host's setDisciplineDefault during Commit.
        /// </summary>
        public bool CanCommit(PluginWeb_DisciplineSelection obj)
        {
            return true;
        }

        public PluginWeb_DisciplineSelection Initialize()
        {
            var disciplineSelection = _instance.GetDisciplineDefault();

            // When the host has no stored default, a new selection is returned. Its discipline
            // strings are empty, constant discipline is on, constant sub-discipline is off and
            // blank sub-discipline is on.
            return disciplineSelection != null ? disciplineSelection : new PluginWeb_DisciplineSelection()
            {
                Discipline = string.Empty,
                SubDiscipline = string.Empty,
                ConstantDiscipline = true,
                ConstantSubDiscipline = false,
                BlankSubDiscipline = true,
                ConstantValueDiscipline = string.Empty,
                ConstantValueSubDiscipline = string.Empty
            };
        }

        #endregion

        #region CustomColumns
        /// <summary>
        /// A new empty list is built on every call, so this module contributes no setup columns and
        /// callers may modify the result freely.
        /// </summary>
        public List<PluginWeb_CustomColumn> GetSetupColumns()
        {
            var setupColumns = new List<PluginWeb_CustomColumn>();
            return setupColumns;
        }
        #endregion

        #region property mapping

        /// <summary>
        /// This member and the five after it repeat the pass-through behaviour of
        /// PropertyMappingServiceCommands, forwarding to the same-named host methods.
        /// </summary>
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

        #endregion
    }
}
