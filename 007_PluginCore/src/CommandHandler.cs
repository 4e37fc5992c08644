/*
 * Adapts a CommandHost to the CommandSource and IDraftCommitter contracts. Each request check,
 * commit, command list and title call goes straight to the host given at construction, and the
 * class keeps no state of its own.
 */
using System.Collections.Generic;

internal sealed class CommandHandler : CommandSource, IDraftCommitter<string, List<string>>
{
    private readonly CommandHost _host;

    internal CommandHandler(CommandHost host)
    {
        _host = host;
    }

    public override string CommandsNamespace => "CalbedexIFC2023.UI";

    public void Commit(string uiRequest)
    {
        _host.Execute(uiRequest);
    }

    public bool CanCommit(string uiRequest)
    {
        return _host.CanExecute(uiRequest);
    }

    public List<string> Initialize()
    {
        return _host.GetCommands();
    }

    public string GetTitle()
    {
        return _host.GetTitle();
    }
}
