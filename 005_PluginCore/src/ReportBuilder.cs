/*
 * Produces the header and body text for a ModelSource as StringBuilders of lines. The header holds
 * three fixed lines and, on request, the lines from eqx(). The body wraps the output of
 * BuildMembers in opening and closing brace lines, with the opening line naming eqt().bcl().
 * BuildMembers turns each entry of eqp whose fiu is empty into a multi-line block built from
 * camel-cased names and converted types.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class ReportBuilder : ModelSource
{
    protected override StringBuilder BuildHeader(bool includeExtras)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(StringTable.cxg(-417483814));
        sb.AppendLine(StringTable.cxg(-417488737));
        sb.AppendLine(StringTable.cxg(-417488689));
        if (includeExtras)
        {
            List<string> extraLines = eqx();
            // The heading line is written only when eqx() returned lines, but the blank line below
            // follows whenever includeExtras is true.
            if (extraLines.Any())
            {
                sb.AppendLine(StringTable.cxg(-417483299));
                foreach (string item in extraLines)
                {
                    sb.AppendLine(item);
                }
            }

            sb.AppendLine();
        }

        return sb;
    }

    protected override StringBuilder BuildBody()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine();
        sb.AppendLine(StringTable.cxg(-417488837));
        // The brace is passed as a format argument, so the format string itself needs no escaped
        // braces; the closing line below does the same.
        sb.AppendLine(string.Format(StringTable.cxg(-417488787), eqt().bcl(), '{'));
        // When bcf is set it is written between two table strings, with a blank line on each side.
        if (!string.IsNullOrEmpty(eqt().bcf))
        {
            sb.AppendLine();
            sb.AppendLine(StringTable.cxg(-417488815) + eqt().bcf + StringTable.cxg(-417483119));
            sb.AppendLine();
        }

        foreach (string line in BuildMembers())
        {
            sb.AppendLine(line);
        }

        sb.AppendLine(string.Format(StringTable.cxg(-417469100), '}'));
        sb.AppendLine();
        return sb;
    }

    private IEnumerable<string> BuildMembers()
    {
        List<string> list = new List<string>();
        foreach (ClassInfo info in eqp)
        {
            // Entries with a non-empty fiu produce no block at all.
            if (!string.IsNullOrEmpty(info.fiu))
            {
                continue;
            }

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(StringTable.cxg(-417482713));
            stringBuilder.AppendLine(StringTable.cxg(-417482696) + info.fip);
            // The extra line lists only converters whose gmg is true, joined by the table
            // separator, and is left out when none qualify.
            if (info.fiq.Any((ConverterInfo a) => a.gmg))
            {
                IEnumerable<string> entries = info.fiq
                    .Where((ConverterInfo a) => a.gmg)
                    .Select((ConverterInfo a) => TypeScriptNameHelper.ToCamelCaseName(a.gmb, false) + StringTable.cxg(-417483800) + Describer.lcy(a));
                stringBuilder.AppendLine(StringTable.cxg(-417482739) + string.Join(StringTable.cxg(-417505237), entries));
            }

            stringBuilder.AppendLine(StringTable.cxg(-417482728));
            string name = TypeScriptNameHelper.ToCamelCaseName(info.fip, false);
            // Unlike the line above, the signature includes every converter in fiq, in order,
            // whether gmg is set or not.
            string signature = string.Join(StringTable.cxg(-417505237), info.fiq.Select((ConverterInfo a) => string.Format(StringTable.cxg(-417483893), TypeScriptNameHelper.ToCamelCaseName(a.gmb, false), TypeScriptNameHelper.ConvertTypeHolder(a))));
            // When fiv is true the line ends with a fixed string; otherwise the converted type of
            // fit is inserted before the ending.
            if (info.fiv)
            {
                stringBuilder.AppendLine(StringTable.cxg(-417488500) + name + StringTable.cxg(-417481735) + signature + StringTable.cxg(-417488492));
            }
            else
            {
                stringBuilder.AppendLine(StringTable.cxg(-417488500) + name + StringTable.cxg(-417481735) + signature + StringTable.cxg(-417488411) + TypeScriptNameHelper.ConvertType(info.fit) + StringTable.cxg(-417488393));
            }

            list.Add(stringBuilder.ToString());
        }

        return list;
    }
}
