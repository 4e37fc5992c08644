/// <summary>
/// The refusals IsHandledError raises for the RPC service: the session's authentication is no
/// longer accepted, or the service refuses the request for the account.
/// </summary>
public partial class TypeNameBinder
{
    public TypeNameBinder(string serviceToken, int userId, string url, PluginCore.RPC.CADProgramEnum program)
        : base(serviceToken, userId, program, url)
    {
    }

    public class AuthenticationException : ApiExceptionBase
    {
        public AuthenticationException(string message) : base(message, null)
        {
        }
    }

    public class AuthException : ApiExceptionBase
    {
        public AuthException(string message) : base(message, null)
        {
        }
    }
}
