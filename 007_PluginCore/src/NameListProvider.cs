internal sealed partial class NameListProvider : NameProviderBase
{
    public override string Name => ResourceDecoder.GetString(1125820104);

    public static NameListProvider CreateFromArray(string[] a)
    {
        // The array is passed through gwg before construction.
        return new NameListProvider(NameProviderBase.gwg(a));
    }
}
