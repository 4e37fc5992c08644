/*
 * Throws AuthenticationException for one error code, or AuthException when the message itself
 * matches a fixed text, whatever the code. Any other error returns false.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public partial class TypeNameBinder : CadRpcClient
{
    public override bool IsHandledError(string errorCode, string message)
    {
        if (errorCode == StringResolver.Decode(344089488))
        {
            throw new TypeNameBinder.AuthenticationException(message);
        }
        if (message == StringResolver.Decode(344119115))
        {
            throw new TypeNameBinder.AuthException(message);
        }
        return false;
    }
}
