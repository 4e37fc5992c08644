/*
 * Turns three specific error codes into typed exceptions thrown from IsHandledError, passing the
 * message through. Codes are compared by exact string equality, and any other code returns false,
 * so the error is not treated as handled.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public partial class ProtectedTypeBinder : CadServiceClient
{
    public override bool IsHandledError(string errorCode, string message)
    {
        if (errorCode == StringResolver.Decode(344089481))
        {
            throw new ProtectedTypeBinder.ServiceFaultException(message);
        }
        if (errorCode == StringResolver.Decode(344089443))
        {
            throw new ProtectedTypeBinder.RequestFaultException(message);
        }
        if (errorCode == StringResolver.Decode(344089488))
        {
            throw new ProtectedTypeBinder.AuthenticationException(message);
        }
        return false;
    }
}
