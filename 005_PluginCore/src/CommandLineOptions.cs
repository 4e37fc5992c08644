internal sealed partial class CommandLineOptions : CommandLineArgumentsBase
{
    public override string Usage
    {
        get
        {
            return StringTable.Get(-417471614);
        }
    }

    /// <summary>
    /// Parses the raw arguments with the base class's ParseArguments and wraps the result in a new
    /// options instance.
    /// </summary>
    public static CommandLineOptions FromArgs(string[] args)
    {
        return new CommandLineOptions(CommandLineArgumentsBase.ParseArguments(args));
    }
}
