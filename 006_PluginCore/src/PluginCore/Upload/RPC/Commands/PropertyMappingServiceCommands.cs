using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Shared.Services;
using PluginCore.Shared.Services.WebRPC;
using PluginCore.Upload.RPC.Models;
using PluginCore.Upload.Steps.PropertyMapping;

namespace PluginCore.Upload.RPC.Commands;

/// <summary>
/// For implementing commands in the JavaScript to C# side.
/// </summary>
class PropertyMappingServiceCommands : AbstractMappingServiceCommand, IPropertyMappingCommands
{
  /// <summary>
  /// The underlying service instance that is used to implement the RPC commands.
  /// </summary>
  private readonly PropertyMappingService _instance;

  /// <inheritdoc />
  public override string CommandsNamespace => PropertyMappingService.Namespace;

  /// <summary>
  /// The service is stored as given; each command forwards to it with the same names as the
  /// discipline commands.
  /// </summary>
  internal PropertyMappingServiceCommands(PropertyMappingService instance) => _instance = instance;

  public List<PluginWeb_File> GetMappingFiles() => _instance.GetCurrentMappingFiles();

  public List<KeyValueIntString> GetSourceProperties() => _instance.GetSourceProperties();

  public List<KeyValueIntString> GetPropertyMappingTargets() => _instance.GetPropertyMappingTargets();

  /// <summary>
  /// Returns the service's result so the page can tell whether the changes were accepted.
  /// </summary>
  public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges) =>
    _instance.CommitPropertyMapping2(propertyChanges);

  /// <summary>
  /// The file is picked by its GUID string and the property by its master id.
  /// </summary>
  public string GetPropertyValueForFile(string fileGuid, int propertyId) => _instance.GetPropertyValueForFile(fileGuid, propertyId);

  public List<KeyValueIntString> GetPropertyValuesForFile(string fileGuid) => _instance.GetPropertyValuesForFile(fileGuid);
}
