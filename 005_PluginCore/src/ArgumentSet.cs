internal sealed partial class ArgumentSet : CommandLineArgumentsBase
{
    public override string __nded7fcf70a19810d47e60030()
    {
        return StringTable.cxg(-417471268);
    }

    /// <summary>
    /// Builds the set from the arguments as parsed by the base class.
    /// </summary>
    public static ArgumentSet Parse(string[] args)
    {
        return new ArgumentSet(CommandLineArgumentsBase.gho(args));
    }
}
