public partial class NameMatchValidator : FileUploadClient
{
    public NameMatchValidator(string exportFolderPath) : base(exportFolderPath)
    {
    }

    /// <summary>
    /// A matching name is reported by throwing a SecondMatchException (ExceptionThrowingComparer's for
    /// the same code) carrying the value, so the true
    /// branch never returns; every other name returns false.
    /// </summary>
    public override bool IsHandledError(string errorCode, string message)
    {
        if (errorCode == StringResolver.Decode(344089443))
        {
            throw new SecondMatchException(message);
        }

        return false;
    }
}
