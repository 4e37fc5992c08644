using System.Collections.Generic;
using PluginCore.Shared.Services;
using PluginCore.Shared.Services.WebRPC;
using PluginCore.Upload.RPC.Models;
using PluginCore.Upload.Steps.LevelMapping;

namespace PluginCore.Upload.RPC.Commands;

/// <summary>
/// For implementing commands in the JavaScript to C# side.
/// </summary>
class LevelMappingServiceCommands : AbstractMappingServiceCommand, IRpcCommand<List<PluginWeb_LevelMappingRoomBunch>, List<PluginWeb_LevelMappingRoomBunch>>
{
  /// <summary>
  /// The underlying service instance that is used to implement the RPC commands.
  /// </summary>
  private readonly LevelMappingService _instance;

  /// <inheritdoc />
  public override string CommandsNamespace => LevelMappingService.Namespace;

  /// <summary>
  /// The service is stored as given; Initialize, Commit and CanCommit all forward to it.
  /// </summary>
  internal LevelMappingServiceCommands(LevelMappingService instance) => _instance = instance;

  /// <summary>
  /// The initial data is read from the model's rooms each time, not from a saved mapping.
  /// </summary>
  public List<PluginWeb_LevelMappingRoomBunch> Initialize() => _instance.GetRoomDataFromModel();

  public void Commit(List<PluginWeb_LevelMappingRoomBunch> obj) => _instance.SaveLevelMapping(obj);

  /// <summary>
  /// The service decides whether the web page's room bunches are worth saving, unlike discipline
  /// mapping, which always commits.
  /// </summary>
  public bool CanCommit(List<PluginWeb_LevelMappingRoomBunch> obj) => _instance.ShouldCommitLevelMapping(obj);
}
