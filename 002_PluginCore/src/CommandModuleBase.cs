using System.Runtime.InteropServices;

[ComVisible(false)]
public abstract class CommandModuleBase
{
    /// <summary>
    /// Each command module names the namespace its commands are grouped under.
    /// </summary>
    public abstract string CommandsNamespace { get; }
}
