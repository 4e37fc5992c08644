/*
 * Abstract base, hidden from COM, whose subclasses each must report a commands namespace string.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public abstract class CommandModuleBase
{
    public abstract string CommandsNamespace { get; }
}
