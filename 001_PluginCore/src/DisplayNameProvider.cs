internal class DisplayNameProvider : aqa
{
    public override string GetDisplayName()
    {
        // The display name comes from the resource table rather than a literal.
        return ResourceStrings.hws(446003745);
    }
}
