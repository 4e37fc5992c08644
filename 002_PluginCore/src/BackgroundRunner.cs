using System;
using System.Threading.Tasks;

/// <summary>
/// Runs work on a thread-pool thread without waiting for it (ErrorLogger's file writes).
/// </summary>
internal static class BackgroundRunner
{
    public static void RunInBackground(Action action)
    {
        Task.Run(action);
    }
}
