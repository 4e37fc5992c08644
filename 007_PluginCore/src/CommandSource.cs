using System.Runtime.InteropServices;

[ComVisible(false)]
public abstract class CommandSource
{
    public abstract string CommandsNamespace { get; }
}
