internal sealed class StringSplitter
{
    /// <summary>
    /// Splits on '@' into at most three parts; the third keeps any further '@', so "a@b@c@d" gives
    /// "a", "b", "c@d".
    /// </summary>
    public static string[] SplitKey(string lookUpData)
    {
        return lookUpData.Split(new[] { '@' }, 3);
    }
}
