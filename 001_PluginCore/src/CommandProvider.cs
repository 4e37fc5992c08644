/*
 * Abstract base, hidden from COM, whose subclasses each supply the namespace string under which
 * their commands are grouped.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public abstract class CommandProvider
{
    public abstract string CommandsNamespace
    {
        get;
    }
}
