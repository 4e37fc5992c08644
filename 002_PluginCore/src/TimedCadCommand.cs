using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class TimedCadCommand : ProtectedTypeBinder
{
    public TimedCadCommand(string host, PluginCore.RPC.CADServiceCommandsCADProgramEnum program, string command, int timeoutMinutes) : base(host, program, command)
    {
        // Minutes are converted to milliseconds. Example: 5 minutes gives 300000.
        RequestTimeout = timeoutMinutes * 60 * 1000;
    }

}
