/*
 * Timeout exception that takes minutes and stores milliseconds; for example, mins = 2 gives 2 * 60
 * * 1000 = 120000.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class MinuteTimeout : OperationTimeoutException
{
    public MinuteTimeout(string message, int mins) : base(message)
    {
        TimeoutMilliseconds = mins * 60 * 1000;
    }
}
