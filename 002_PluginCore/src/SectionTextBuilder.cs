/*
 * Generates source text in two parts for a code generator base. BuildBody writes fixed header
 * lines and optional type declarations. BuildFooter opens a block named from the context, adds an
 * optional context line and one section per unlabeled item group, then closes the block. Each
 * group section lists its hidden items with default values, then a signature-like line of all
 * items with their types, ending differently for required and optional groups.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PluginCore.Shared.Models;

sealed class SectionTextBuilder : SourceCodeGenerator
{
    protected override StringBuilder BuildBody(bool includeDeclarations)
    {
        var builder = new StringBuilder();

        builder.AppendLine(StringResolver.Decode(344122468));
        builder.AppendLine(StringResolver.Decode(344127265));
        builder.AppendLine(StringResolver.Decode(344127345));

        // When declarations are requested, a trailing blank line is added even if none were
        // collected, while their heading line appears only when at least one exists.
        if (includeDeclarations)
        {
            List<string> declarations = CollectTypeDeclarations();
            if (declarations.Any())
            {
                builder.AppendLine(StringResolver.Decode(344121955));
                foreach (string declaration in declarations)
                {
                    builder.AppendLine(declaration);
                }
            }
            builder.AppendLine();
        }
        return builder;
    }

    protected override StringBuilder BuildFooter()
    {
        var builder = new StringBuilder();
        builder.AppendLine();
        builder.AppendLine(StringResolver.Decode(344127365));

        // The opening brace is passed as a format argument, so the format string holds no literal
        // brace that string.Format would need escaped.
        builder.AppendLine(string.Format(StringResolver.Decode(344127443), GetContext().dai(), '{'));

        // The dac line and its surrounding blank lines are written only when dac is non-empty.
        if (!string.IsNullOrEmpty(GetContext().dac))
        {
            builder.AppendLine();
            builder.AppendLine(StringResolver.Decode(344127471) + GetContext().dac + StringResolver.Decode(344121647));
            builder.AppendLine();
        }

        foreach (string section in BuildGroupSections())
        {
            builder.AppendLine(section);
        }

        builder.AppendLine(string.Format(StringResolver.Decode(344111850), '}'));

        builder.AppendLine();
        return builder;
    }


    private IEnumerable<string> BuildGroupSections()
    {
        var sections = new List<string>();
        foreach (ItemGroup group in Entities)
        {
            // Groups with any non-empty label are skipped, so only unlabeled groups produce a
            // section.
            if (!string.IsNullOrEmpty(group.label))
            {
                continue;
            }

            StringBuilder sb = new StringBuilder();

            sb.AppendLine(StringResolver.Decode(344125337));
            sb.AppendLine(StringResolver.Decode(344125318) + group.name);

            if (group.items.Any(item => item.isHidden))
            {
                // Each hidden item becomes its converted name, a separator and its formatted
                // default value, and these pairs share one line.
                IEnumerable<string> hidden = group.items
                    .Where(item => item.isHidden)
                    .Select(item => TypeNames.ToJsonPropertyName(item.name, false) + StringResolver.Decode(344122454) + ContractWriter.FormatDefaultValue(item));
                sb.AppendLine(StringResolver.Decode(344125363) + string.Join(StringResolver.Decode(344078229), hidden));
            }

            sb.AppendLine(StringResolver.Decode(344125350));

            string groupName = TypeNames.ToJsonPropertyName(group.name, false);
            // Parameters cover every item, hidden ones included, each formatted from its converted
            // name and type reference.
            string parameters = string.Join(StringResolver.Decode(344078229), group.items.Select(item => string.Format(StringResolver.Decode(344122421), TypeNames.ToJsonPropertyName(item.name, false), TypeNames.FormatTypeReference(item))));

            // Required groups end with a fixed suffix. Optional ones also embed their formatted
            // options before closing.
            if (group.isRequired)
            {
                sb.AppendLine(StringResolver.Decode(344127026) + groupName + StringResolver.Decode(344124487) + parameters + StringResolver.Decode(344127018));
            }
            else
            {
                sb.AppendLine(StringResolver.Decode(344127026) + groupName + StringResolver.Decode(344124487) + parameters + StringResolver.Decode(344127067) + TypeNames.FormatTypeInfo(group.options) + StringResolver.Decode(344127049));
            }

            sections.Add(sb.ToString());
        }

        return sections;
    }
}
