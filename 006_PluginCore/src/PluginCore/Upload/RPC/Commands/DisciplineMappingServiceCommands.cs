using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Shared.Services;
using PluginCore.Shared.Services.WebRPC;
using PluginCore.Upload.RPC.Models;
using PluginCore.Upload.Steps.DisciplineMapping;

namespace PluginCore.Upload.RPC.Commands;

/// <summary>
/// For implementing commands in the JavaScript to C# side.
/// </summary>
class DisciplineMappingServiceCommands : AbstractMappingServiceCommand, IPropertyMappingCommands, IRpcCommand<PluginWeb_DisciplineSelection,
  PluginWeb_DisciplineSelection>
{
  /// <summary>
  /// The underlying service instance that is used to implement the RPC commands.
  /// </summary>
  private readonly DisciplineMappingService _instance;

  /// <inheritdoc />
  public override string CommandsNamespace => DisciplineMappingService.Namespace;

  /// <summary>
  /// The service is stored as given; every command below forwards to it, so it must not be null.
  /// </summary>
  internal DisciplineMappingServiceCommands(DisciplineMappingService instance) => _instance = instance;

  public List<string> GetAllDisciplines() => _instance.GetAllDisciplines();

  public void Commit(PluginWeb_DisciplineSelection obj) => _instance.SaveMapping(obj);

  /// <summary>
  /// Always true, so any selection sent from the page is saved without a check on this side.
  /// </summary>
  public bool CanCommit(PluginWeb_DisciplineSelection obj) => true;

  public PluginWeb_DisciplineSelection Initialize()
  {
    var instance = _instance.GetMapping();
    // If the instance is valid, use it. Otherwise, return a new default mapping
    if (instance != null)
      return instance;

    // Used when no mapping has been saved yet: discipline starts as a constant and the
    // sub-discipline is left blank, with empty strings rather than nulls.
    return new PluginWeb_DisciplineSelection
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
  /// No extra table columns for discipline mapping; the empty list is a fresh instance on each
  /// call.
  /// </summary>
  public List<PluginWeb_CustomColumn> GetSetupColumns() => new List<PluginWeb_CustomColumn>();

  public List<PluginWeb_File> GetMappingFiles() => _instance.GetCurrentMappingFiles();

  public List<KeyValueIntString> GetSourceProperties() => _instance.GetSourceProperties();

  public List<KeyValueIntString> GetPropertyMappingTargets() => _instance.GetPropertyMappingTargets();

  /// <summary>
  /// Forwards to CommitPropertyMapping2, the same service call the property mapping commands use.
  /// </summary>
  public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges) =>
    _instance.CommitPropertyMapping2(propertyChanges);

  public string GetPropertyValueForFile(string fileGuid, int propertyId) => _instance.GetPropertyValueForFile(fileGuid, propertyId);

  public List<KeyValueIntString> GetPropertyValuesForFile(string fileGuid) => _instance.GetPropertyValuesForFile(fileGuid);
}
