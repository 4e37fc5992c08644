[System.Runtime.InteropServices.ComVisible(false)]
public abstract class PluginCommandBase
{
    public abstract string CommandsNamespace { get; }
}
