/// <summary>
/// The three service errors that IsHandledError turns into exceptions.
/// </summary>
public partial class ProtectedTypeBinder
{
    public ProtectedTypeBinder(string programName, PluginCore.RPC.CADServiceCommandsCADProgramEnum programEnum, string domain)
        : base(programName, programEnum, domain)
    {
    }

    public new class ServiceFaultException : ApiExceptionBase
    {
        public ServiceFaultException(string message) : base(message, null)
        {
        }
    }

    public class RequestFaultException : ApiExceptionBase
    {
        public RequestFaultException(string message) : base(message, null)
        {
        }
    }

    public class AuthenticationException : ApiExceptionBase
    {
        public AuthenticationException(string message) : base(message, null)
        {
        }
    }
}
