/*
 * Condition helpers that each take a message: Identity returns the condition, AlwaysTrue returns
 * true whatever it is, and RequireTrue throws atq with the message appended when the condition is
 * false.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public static partial class Checks
{
    public static bool Identity(bool condition, string message)
    {
        return condition;
    }

    public static bool AlwaysTrue(bool condition, string message)
    {
        return true;
    }

    public static bool RequireTrue(bool condition, string message)
    {
        if (condition)
        {
            return true;
        }
        throw new atq(StringTable.cxg(-417491450) + message);
    }
}
