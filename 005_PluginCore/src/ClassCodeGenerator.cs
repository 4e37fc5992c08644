/*
 * Assembles one block of generated source text and returns it in an ImportSource keyed by
 * eqt().GetCurrentTag(). Generate places the header from BuildHeader in front of the body from
 * BuildBody. Both read the flags on eqt() and test them in a fixed order: isTrimmed first, then
 * isCaseSensitive, then isEnabled. The body is built from the member list eqq and ends with one
 * factory method per eligible class in eqp, produced by BuildFactoryMethods. Set the indent level
 * before calling Generate, because the body reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class ClassCodeGenerator : ModelSource
{
    private bool         emitHeader     = true;
    /// <summary>
    /// Defaults to 1. In this code it is read only as the format argument for the opening line of
    /// the member listing in BuildBody.
    /// </summary>
    private int          indentLevel    = 1;

    public ClassCodeGenerator(TagReplacer tags, List<ClassInfo> classes, List<ConverterInfo> converters) : base(tags, classes, converters)
    {
    }

    public bool GetEmitHeader()
    {
        return emitHeader;
    }

    public void SetEmitHeader(bool value)
    {
        emitHeader = value;
    }

    public int GetIndentLevel()
    {
        return indentLevel;
    }

    public void SetIndentLevel(int value)
    {
        indentLevel = value;
    }

    /// <summary>
    /// The header always comes before the body. The third ImportSource argument is always empty
    /// here.
    /// </summary>
    public ImportSource Generate(bool withImports)
    {
        StringBuilder        header = this.BuildHeader(withImports);
        StringBuilder        body = this.BuildBody();
        StringBuilder        source = new StringBuilder();
        source.Append(header);
        source.Append(body);

        ImportSource ret = new ImportSource(eqt().GetCurrentTag(), source.ToString(), string.Empty);
        return ret;
    }

    /// <summary>
    /// The flag checks are ordered, so isTrimmed overrides isCaseSensitive, and isCaseSensitive
    /// overrides isEnabled. Exactly one branch writes its two lines.
    /// </summary>
    protected override StringBuilder BuildHeader(bool withImports)
    {
        StringBuilder        builder = new StringBuilder();
        builder.AppendLine(StringTable.cxg(-417483814));
        if (eqt().isTrimmed)
        {
            builder.AppendLine(StringTable.cxg(-417484021));
            builder.AppendLine(StringTable.cxg(-417483939));
        }
        else if (eqt().isCaseSensitive)
        {
            // Both lines of this branch share one alias, chosen by isEnabled.
            string                alias = eqt().isEnabled ? StringTable.cxg(-417483543) : StringTable.cxg(-417483624);
            builder.AppendLine(StringTable.cxg(-417483524) + alias + StringTable.cxg(-417483563));
            builder.AppendLine(StringTable.cxg(-417483727) + alias + StringTable.cxg(-417483758));
        }
        else if (eqt().isEnabled)
        {
            builder.AppendLine(StringTable.cxg(-417483664));
            builder.AppendLine(StringTable.cxg(-417483388));
        }
        else
        {
            builder.AppendLine(StringTable.cxg(-417483664));
            builder.AppendLine(StringTable.cxg(-417483388));
        }

        // With withImports false, nothing from eqx() is written and no blank separator line
        // follows the header.
        if (withImports)
        {
            List<string>          imports = this.eqx();
            // The heading line is written only when eqx() returns at least one entry. The blank
            // line below is written either way.
            if (imports.Any())
            {
                builder.AppendLine(StringTable.cxg(-417483299));

                foreach (string import in imports)
                {
                    builder.AppendLine(import);
                }
            }

            builder.AppendLine();
        }

        return builder;
    }

    /// <summary>
    /// Braces are passed to string.Format as arguments, so they are inserted as characters instead
    /// of being read as placeholders inside the format strings.
    /// </summary>
    protected override StringBuilder BuildBody()
    {
        StringBuilder        builder = new StringBuilder();
        builder.AppendLine(string.Format(StringTable.cxg(-417483485), eqt().GetCurrentTag(), '{'));
        builder.AppendLine();

        if (!eqt().isTrimmed)
        {
            // The member listing appears only when isTrimmed and isCaseSensitive are both false.
            // Each line pairs a member's raw gmb name with its gmc type converted by ConvertType.
            if (!eqt().isCaseSensitive)
            {
                builder.AppendLine(string.Format(StringTable.cxg(-417483516), GetIndentLevel()));
                builder.AppendLine(StringTable.cxg(-417483398));

                eqq.ForEach(member => {
                    builder.AppendLine(StringTable.cxg(-417483806) + member.gmb + StringTable.cxg(-417503036) + TypeScriptNameHelper.ConvertType(member.gmc) + StringTable.cxg(-417468323));
                });

                builder.AppendLine(StringTable.cxg(-417483096));
            }
        }

        // The closing-tag line is written only when closeTag is neither null nor empty.
        if (!string.IsNullOrEmpty(eqt().closeTag))
        {
            builder.AppendLine(StringTable.cxg(-417483102) + eqt().closeTag + StringTable.cxg(-417483119));
        }

        builder.AppendLine();

        // Builds one declaration per eqq member: the camel-cased name and the converted type, in
        // the same format the factory parameters use. It then appends one extra entry. With two
        // members the joined list has three entries.
        List<string>            declarations = eqq.Select(member => string.Format(
            StringTable.cxg(-417483893),
            TypeScriptNameHelper.ToCamelCaseName(member.gmb, false),
            TypeScriptNameHelper.ConvertType(member.gmc))).ToList();

        string                  prefix = StringTable.cxg(-417483032);
        string                  suffix;
        // Picks the suffix of the extra entry. isTrimmed wins first. Otherwise a case-insensitive
        // setup takes the middle option, and a case-sensitive one takes the last.
        if (eqt().isTrimmed)
        {
            suffix = StringTable.cxg(-417483230);
        }
        else if (!eqt().isCaseSensitive)
        {
            suffix = StringTable.cxg(-417483060);
        }
        else
        {
            suffix = StringTable.cxg(-417483051);
        }

        declarations.Add(prefix + suffix);
        builder.AppendLine(string.Format(StringTable.cxg(-417483264), string.Join(StringTable.cxg(-417505237), declarations), '{'));

        // Uses the same condition as the member listing. This block maps each raw gmb name to its
        // camel-cased form.
        if (!eqt().isTrimmed && !eqt().isCaseSensitive)
        {
            builder.AppendLine(string.Format(StringTable.cxg(-417483164), '{'));
            eqq.ForEach(member => {
                builder.AppendLine(StringTable.cxg(-417483787) + member.gmb + StringTable.cxg(-417503036) + TypeScriptNameHelper.ToCamelCaseName(member.gmb, false) + StringTable.cxg(-417468323));
            });
            builder.AppendLine(string.Format(StringTable.cxg(-417483198), '}'));
        }

        builder.AppendLine(string.Format(StringTable.cxg(-417483178), '}'));
        builder.AppendLine();

        // One converter text serves both the trimmed and the case-sensitive setups. The other text
        // is used only when both flags are false.
        string                 converter = eqt().isTrimmed || eqt().isCaseSensitive ? StringTable.cxg(-417482829) : StringTable.cxg(-417482837);
        builder.AppendLine(StringTable.cxg(-417482855) + converter + StringTable.cxg(-417482793));
        builder.AppendLine(string.Format(StringTable.cxg(-417482965), '{'));

        if (!eqt().isTrimmed && !eqt().isCaseSensitive)
        {
            builder.AppendLine(StringTable.cxg(-417482956) + eqt().GetCurrentTag() + StringTable.cxg(-417483007));
        }

        if (!string.IsNullOrEmpty(eqt().closeTag))
        {
            builder.AppendLine(StringTable.cxg(-417482991) + eqt().GetCurrentTag() + StringTable.cxg(-417482884));
        }

        builder.AppendLine(StringTable.cxg(-417482930));

        // These two lines appear only under the same condition as the member listing.
        if (!eqt().isTrimmed && !eqt().isCaseSensitive)
        {
            builder.AppendLine(StringTable.cxg(-417482577));
            builder.AppendLine(StringTable.cxg(-417482624));
        }

        builder.AppendLine(StringTable.cxg(-417482511));
        builder.AppendLine(string.Format(StringTable.cxg(-417482544), '}'));

        builder.AppendLine(string.Format(StringTable.cxg(-417483178), '}'));
        builder.AppendLine();

        // Each method text already ends in a newline. AppendLine adds another, so a blank line
        // follows every method.
        foreach (string method in this.BuildFactoryMethods())
        {
            builder.AppendLine(method);
        }

        builder.AppendLine(string.Format(StringTable.cxg(-417469100), '}'));
        builder.AppendLine();

        return builder;
    }

    /// <summary>
    /// Produces one method text per class in eqp. A class is skipped when fiu is non-empty. Each
    /// text holds a comment-style preamble, a signature, an object literal of member values, and a
    /// return line whose form depends on the flags and on hasJson.
    /// </summary>
    private IEnumerable<string> BuildFactoryMethods()
    {
        List<string>          methods = new List<string>();

        foreach (ClassInfo info in eqp)
        {
            if (!string.IsNullOrEmpty(info.fiu))
            {
                continue;
            }

            // Matches members whose gmc type Name, lower-cased, equals a fixed string. The raw gmb
            // names of those members are collected for special handling further down.
            bool hasJson = info.fiq.Any(member => member.gmc.Name.ToLower() == StringTable.cxg(-417483880));

            string[] jsonNames =
                hasJson
              ? info.fiq.Where(member => member.gmc.Name.ToLower() == StringTable.cxg(-417483880)).Select(member => member.gmb).ToArray()
              : new string[0];

            StringBuilder builder = new StringBuilder();
            builder.AppendLine(StringTable.cxg(-417482713));
            builder.AppendLine(StringTable.cxg(-417482696) + info.fip);

            // The extra preamble line is written only if at least one member has gmg set. It lists
            // "camelName" plus Describer.lcy(member) for each such member, joined by the shared
            // separator.
            if (info.fiq.Any(member => member.gmg))
            {
                IEnumerable<string> flagged = info.fiq
                    .Where(member => member.gmg)
                    .Select(member => TypeScriptNameHelper.ToCamelCaseName(member.gmb, false) + StringTable.cxg(-417483800) + Describer.lcy(member));
                builder.AppendLine(StringTable.cxg(-417482739) + string.Join(StringTable.cxg(-417505237), flagged));
            }

            builder.AppendLine(StringTable.cxg(-417482728));

            string methodName = TypeScriptNameHelper.ToCamelCaseName(info.fip, false);
            // There is one parameter per member, typed through ConvertTypeHolder rather than
            // ConvertType. For a class with no members the parameter list is empty.
            string parameters = string.Join(
                StringTable.cxg(-417505237),
                info.fiq.Select(member => string.Format(
                    StringTable.cxg(-417483893),
                    TypeScriptNameHelper.ToCamelCaseName(member.gmb, false),
                    TypeScriptNameHelper.ConvertTypeHolder(member))));

            // When fiv is true the signature format takes no type. Otherwise ConvertType(info.fit)
            // fills the third slot.
            if (info.fiv)
            {
                builder.AppendLine(string.Format(StringTable.cxg(-417482643), methodName, parameters, '{'));
            }
            else
            {
                builder.AppendLine(string.Format(StringTable.cxg(-417482676), methodName, parameters, TypeScriptNameHelper.ConvertType(info.fit), '{'));
            }

            List<Tuple<bool, ConverterInfo>>   members = info.fiq.Select(member => new Tuple<bool, ConverterInfo>(false, member)).ToList();
            builder.AppendLine(string.Format(StringTable.cxg(-417482307), '{'));

            // With no members, the object block contains only its opening and closing lines.
            if (members.Any())
            {
                members.ForEach(entry => {
                    string                  memberName = entry.Item2.gmb;
                    string                  value;
                    // The lookup uses the raw gmb name. A matched member's value wraps that raw
                    // name in fixed text, while the other members get the camel-cased parameter
                    // name.
                    if (hasJson && jsonNames.Contains(memberName))
                    {
                        value = StringTable.cxg(-417483825) + memberName + StringTable.cxg(-417504267);
                    }
                    else
                    {
                        value = (entry.Item1 ? StringTable.cxg(-417483834) : string.Empty) + TypeScriptNameHelper.ToCamelCaseName(memberName, false);
                    }

                    builder.AppendLine(StringTable.cxg(-417483787) + memberName + StringTable.cxg(-417503036) + value + StringTable.cxg(-417468323));
                });
            }

            builder.AppendLine(string.Format(StringTable.cxg(-417482544), '}'));

            string       variableType;
            // In the trimmed or case-sensitive setups only fiv decides the variable type.
            // Otherwise hasJson decides it.
            if (eqt().isTrimmed || eqt().isCaseSensitive)
            {
                if (info.fiv)
                {
                    variableType = StringTable.cxg(-417482366);
                }
                else
                {
                    variableType = StringTable.cxg(-417482258);
                }
            }
            else if (hasJson)
            {
                variableType = StringTable.cxg(-417482242);
            }
            else
            {
                variableType = StringTable.cxg(-417482276);
            }

            // With matched members present, two fixed lines are written, then one line per
            // collected name, and the return line uses a different ending.
            if (hasJson)
            {
                builder.AppendLine(StringTable.cxg(-417482450));
                builder.AppendLine(StringTable.cxg(-417482491));

                foreach (string jsonName in jsonNames)
                {
                    builder.AppendLine(StringTable.cxg(-417482394) + jsonName + StringTable.cxg(-417482420) + jsonName + StringTable.cxg(-417482426));
                }

                builder.AppendLine(StringTable.cxg(-417482407) + variableType + StringTable.cxg(-417482054) + info.fip + StringTable.cxg(-417482094));
            }
            else
            {
                builder.AppendLine(StringTable.cxg(-417482407) + variableType + StringTable.cxg(-417482054) + info.fip + StringTable.cxg(-417481987));
            }

            builder.AppendLine(StringTable.cxg(-417481994));
            methods.Add(builder.ToString());
        }

        return methods;
    }
}
