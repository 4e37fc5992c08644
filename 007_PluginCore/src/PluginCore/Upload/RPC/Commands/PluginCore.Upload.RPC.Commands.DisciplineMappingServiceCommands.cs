/*
 * Exposes a discipline mapping service as an RPC command source, forwarding most calls to the
 * wrapped IDisciplineMappingService and returning its results unchanged. The class serves two
 * roles: the property-mapping commands, and a draft workflow for a discipline selection. In that
 * workflow, Initialize supplies the draft, CanCommit accepts it and Commit applies it through
 * ApplyDiscipline. No state is kept beyond the service reference.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.Commands;

internal class DisciplineMappingServiceCommands : CommandSource, IPropertyMappingCommands, IDraftCommitter<PluginWeb_DisciplineSelection, PluginWeb_DisciplineSelection>
{
	private readonly IDisciplineMappingService _instance;

	public override string CommandsNamespace => string.Empty;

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
		_instance.ApplyDiscipline(obj);
	}

	/// <summary>
	/// Accepts every selection, so nothing is checked before Commit passes it on to
	/// ApplyDiscipline.
	/// </summary>
	public bool CanCommit(PluginWeb_DisciplineSelection obj)
	{
		return true;
	}

	public PluginWeb_DisciplineSelection Initialize()
	{
		// When the service has no stored selection, this falls back to a default so the client
		// still gets a non-null draft: a constant discipline with an empty constant value and a
		// blank sub-discipline.
		return _instance.GetSelectedDisciplineMapping() ?? new PluginWeb_DisciplineSelection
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

	/// <summary>
	/// Returns a new empty list on each call, so this mapping offers no extra setup columns.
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
