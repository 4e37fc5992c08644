internal sealed partial class StringList : TaggedList
{

    [System.Runtime.CompilerServices.SpecialName]
    public override string TagText()
    {
        return "Root";
    }

    public static StringList FromArray(string[] p0)
    {
        // The given array is passed on as is, without a copy.
        string[] path = p0;

        return new StringList(TaggedList.ParseItems(path));
    }
}
