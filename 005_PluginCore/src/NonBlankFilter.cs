/// <summary>
/// String validator whose private check treats a value as not blank when FileNameHelper.jjw returns
/// false; a nested singleton puts each value between two table strings.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class NonBlankFilter : ValidatorBase<string>
{
    private bool IsNotBlank(string value)
    {
        return !FileNameHelper.jjw(value);
    }

    private sealed class Wrapper
    {
        public static readonly Wrapper Instance = new Wrapper();

        internal string Wrap(string value)
        {
            return StringTable.cxg(-417576133) + value + StringTable.cxg(-417576191);
        }
    }
}
