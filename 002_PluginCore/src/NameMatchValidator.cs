public partial class NameMatchValidator : FileUploadClient
{
    /// <summary>
    /// A matching name is reported by throwing an UploadException carrying the value, so the true
    /// branch never returns; every other name returns false.
    /// </summary>
    public override bool IsHandledError(string name1, string value2)
    {
        if (name1 == StringResolver.Decode(344089443))
        {
            throw new UploadException(value2);
        }

        return false;
    }
}
