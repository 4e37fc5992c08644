/*
 * Joins every item's text into one string, appending the same decoded separator after each item,
 * the last included.
 */
using System.Collections.Generic;

[Nullable(new byte[] { 0, 1 })]
[NullableContext(1)]
internal sealed class FormattedList : List<Item>
{
    public override string ToString()
    {
        var res = string.Empty;
        foreach (var item in this)
        {
            res = res + item.ToString() + ResourceDecoder.GetString(1125790307);
        }
        return res;
    }
}
