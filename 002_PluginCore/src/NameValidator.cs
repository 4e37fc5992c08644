[System.Runtime.InteropServices.ComVisible(false)]
public sealed partial class NameValidator : CadServiceClient
{
    /// <summary>
    /// Each of three decoded codes throws its own exception carrying the message. Any other code
    /// returns false, which leaves the error unhandled here.
    /// </summary>
    public override bool IsHandledError(string code, string message)
    {
        if (code == StringResolver.Decode(344089481)) throw new ConflictException(message);
        if (code == StringResolver.Decode(344089443)) throw new InvalidNameException(message);
        if (code == StringResolver.Decode(344089488)) throw new ReservedNameException(message);

        return false;
    }
}
