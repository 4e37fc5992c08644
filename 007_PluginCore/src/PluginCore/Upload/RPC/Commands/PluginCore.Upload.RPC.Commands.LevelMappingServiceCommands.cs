/*
 * Wraps a LevelMappingDialog as an RPC draft committer for a list of Level2 rows: Initialize
 * builds the rows, CanCommit checks their elevations through the dialog, and Commit saves the
 * selections.
 */
using System.Collections.Generic;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Commands;

internal class LevelMappingServiceCommands : CommandSource, IDraftCommitter<List<Level2>, List<Level2>>
{
	private readonly LevelMappingDialog _instance;

	public override string CommandsNamespace => string.Empty;

	internal LevelMappingServiceCommands(LevelMappingDialog instance)
	{
		_instance = instance;
	}

	public void Commit(List<Level2> obj)
	{
		_instance.SaveLevelSelections(obj);
	}

	public bool CanCommit(List<Level2> obj)
	{
		return _instance.ValidateElevations(obj);
	}

	public List<Level2> Initialize()
	{
		return _instance.BuildLevelRows();
	}
}
