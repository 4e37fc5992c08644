using System.Runtime.InteropServices;

// Moved out of Calbedex_ApiRef.cs.

[ComVisible(false)]
public abstract class CommandSource
{
    public abstract string CommandsNamespace { get; }
}
