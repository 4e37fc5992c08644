/*
 * Exposes discipline-mapping operations to the web page over RPC under the "DisciplineMapping"
 * command namespace, passing most calls straight through to the injected
 * IDisciplineMappingService. It acts both as the committer for a discipline selection and as a
 * property mapper for mapping files, source properties and targets. Initialize builds a default
 * selection when the service has none, and GetSetupColumns offers no columns.
 */
using PluginCore.Upload.RPC.Models;
using PluginCore.RPC;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
	internal class DisciplineMappingServiceCommands : CommandProvider, IPropertyMapper, ICommitter<PluginWeb_DisciplineSelection, PluginWeb_DisciplineSelection>
	{
		/// <summary>
		/// Set once in the constructor and read by every forwarding method; a null instance makes
		/// those calls throw NullReferenceException.
		/// </summary>
		private readonly IDisciplineMappingService _instance;

		public override string CommandsNamespace => "DisciplineMapping";

		internal DisciplineMappingServiceCommands(IDisciplineMappingService instance)
		{
			_instance = instance;
		}

		public List<string> GetAllDisciplines()
		{
			return _instance.GetAllDisciplines();
		}

		public void Commit(PluginWeb_DisciplineSelection obj)
		{
			_instance.Commit(obj);
		}

		/// <summary>
		/// Returns true without inspecting obj, so any selection, including null, is accepted for
		/// Commit.
		/// </summary>
		public bool CanCommit(PluginWeb_DisciplineSelection obj)
		{
			return true;
		}

		public PluginWeb_DisciplineSelection Initialize()
		{
			PluginWeb_DisciplineSelection model = _instance.Initialize();
			// A non-null model from the service is returned as is; only a null result leads to the
			// default below, with empty discipline texts and empty constant values.
			if (model != null)
			{
				return model;
			}

			PluginWeb_DisciplineSelection pluginWeb_DisciplineSelection = new PluginWeb_DisciplineSelection();
			pluginWeb_DisciplineSelection.Discipline = string.Empty;
			pluginWeb_DisciplineSelection.SubDiscipline = string.Empty;

			// Default to the blank option
			pluginWeb_DisciplineSelection.ConstantDiscipline = true;
			pluginWeb_DisciplineSelection.ConstantSubDiscipline = false;

			pluginWeb_DisciplineSelection.BlankSubDiscipline = true;
			pluginWeb_DisciplineSelection.ConstantValueDiscipline = string.Empty;
			pluginWeb_DisciplineSelection.ConstantValueSubDiscipline = string.Empty;

			return pluginWeb_DisciplineSelection;
		}

		/// <summary>
		/// Always a new empty list: this mapper adds no setup columns.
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
