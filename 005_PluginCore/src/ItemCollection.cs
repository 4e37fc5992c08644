/*
 * A list of rounded points whose text form puts each point on its own CRLF-terminated line.
 */
using System.Collections.Generic;

internal sealed class ItemCollection: List<RoundedPoint>
{
    public override string ToString()
    {
        var result = string.Empty;
        foreach (var v in this)
        {
            result += v + "\r\n";
        }

        return result;
    }
}
