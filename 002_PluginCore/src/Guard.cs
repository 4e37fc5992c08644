/*
 * Same passes its condition through, Always returns true whatever it is given, and Require returns
 * true or throws Guard.ViolationException with the message after a fixed prefix.
 */
using System.Runtime.InteropServices;
using System.Security.Permissions;

[ComVisible(false)]
public static partial class Guard
{
    public static bool Same(bool condition, string message)
    {
        return condition;
    }

    public static bool Always(bool condition, string message)
    {
        return true;
    }

    public static bool Require(bool condition, string message)
    {
        if (condition)
        {
            return true;
        }
        throw new Guard.ViolationException("IFC SDK esitysehdon rikkominen: " + message);
    }
}
