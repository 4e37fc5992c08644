/// <summary>
/// The session's service client (CadExportController creates it) and the refusals IsHandledError
/// raises for the three name error codes.
/// </summary>
public sealed partial class NameValidator
{
    public NameValidator(string programName, PluginCore.RPC.CADServiceCommandsCADProgramEnum programEnum, string domain)
        : base(programName, programEnum, domain)
    {
    }

    public sealed class ConflictException : ApiExceptionBase
    {
        public ConflictException(string message) : base(message, null)
        {
        }
    }

    public sealed class InvalidNameException : ApiExceptionBase
    {
        public InvalidNameException(string message) : base(message, null)
        {
        }
    }

    public sealed class ReservedNameException : ApiExceptionBase
    {
        public ReservedNameException(string message) : base(message, null)
        {
        }
    }
}
