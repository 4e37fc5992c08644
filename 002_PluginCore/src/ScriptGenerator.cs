using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Emits setup script source for the settings tables: a header, then a class with a constructor, a
/// setup method and one script per unnamed group.
/// </summary>
internal sealed class ScriptGenerator : SourceCodeGenerator
{
    private bool enableSummary = true;
    private int indentLevel = 1;

    public ScriptGenerator(TextSubstitutor substitutor, List<ItemGroup> groups, List<SettingsNode> properties)
        : base(substitutor, groups, properties)
    {
    }

    public bool GetEnableSummary()
    {
        return enableSummary;
    }

    public void SetEnableSummary(bool value)
    {
        enableSummary = value;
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
    /// The body comes before the footer, and the entry is keyed by the context's custom tag with an
    /// empty third field.
    /// </summary>
    public ConfigEntry Generate2(bool includeDeclarations)
    {
        StringBuilder body = BuildBody(includeDeclarations);
        StringBuilder footer = BuildFooter();
        var result = new StringBuilder();
        result.Append(body);
        result.Append(footer);
        return new ConfigEntry(GetContext().CustomTag(), result.ToString(), string.Empty);
    }

    protected override StringBuilder BuildBody(bool includeDeclarations)
    {
        var builder = new StringBuilder();
        builder.AppendLine(StringResolver.Decode(344122468));
        // The header depends on the mode. Locked takes priority over case-sensitive, and
        // case-sensitive over enabled.
        if (GetContext().IsLocked)
        {
            builder.AppendLine(StringResolver.Decode(344122549));
            builder.AppendLine(StringResolver.Decode(344122595));
        }
        else if (GetContext().IsCaseSensitive)
        {
            // In case-sensitive mode the enabled flag is spliced into both header lines rather
            // than choosing between fixed lines.
            string flag = GetContext().IsEnabled ? StringResolver.Decode(344122199) : StringResolver.Decode(344122150);
            builder.AppendLine(StringResolver.Decode(344122178) + flag + StringResolver.Decode(344122219));
            builder.AppendLine(StringResolver.Decode(344122255) + flag + StringResolver.Decode(344122284));
        }
        else if (GetContext().IsEnabled)
        {
            builder.AppendLine(StringResolver.Decode(344122318));
            builder.AppendLine(StringResolver.Decode(344121914));
        }
        else
        {
            builder.AppendLine(StringResolver.Decode(344122318));
            builder.AppendLine(StringResolver.Decode(344121914));
        }

        // The blank line is written whenever declarations are requested, even if there are none to
        // list.
        if (includeDeclarations)
        {
            List<string> declarations = CollectTypeDeclarations();
            // The declaration heading is written only when at least one declaration exists.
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
        // The brace is passed as a format argument so the format strings need no escaped braces.
        builder.AppendLine(string.Format(StringResolver.Decode(344122013), GetContext().CustomTag(), '{'));
        builder.AppendLine();

        // Writable fields are only generated in the mode that is neither locked nor
        // case-sensitive, and the constructor assigns them under the same condition.
        if (!GetContext().IsLocked && !GetContext().IsCaseSensitive)
        {
            // The indent level set on this generator is inserted into the generated code.
            builder.AppendLine(string.Format(StringResolver.Decode(344122042), GetIndentLevel()));
            builder.AppendLine(StringResolver.Decode(344122052));
            Properties.ForEach(property => builder.AppendLine(
                StringResolver.Decode(344122460) + property.name + StringResolver.Decode(344080250) +
                TypeNames.FormatType(property.parent) + StringResolver.Decode(344106979)));
            builder.AppendLine(StringResolver.Decode(344121622));
        }

        // The suffix block appears only for a non-empty suffix; the matching setup line is gated
        // the same way.
        if (!string.IsNullOrEmpty(GetContext().Suffix))
        {
            builder.AppendLine(StringResolver.Decode(344121628) + GetContext().Suffix + StringResolver.Decode(344121647));
        }

        builder.AppendLine();

        // Constructor parameters take one entry per property, in Properties order, followed by a
        // final entry for the mode.
        List<string> parameters = Properties
            .Select(property => string.Format(
                StringResolver.Decode(344122421),
                TypeNames.ToJsonPropertyName(property.name, false),
                TypeNames.FormatType(property.parent)))
            .ToList();

        string mode;
        // The mode follows the same priority as the header: locked first, then the
        // not-case-sensitive case, with case-sensitive as the fallback.
        if (GetContext().IsLocked)
        {
            mode = StringResolver.Decode(344121756);
        }
        else if (!GetContext().IsCaseSensitive)
        {
            mode = StringResolver.Decode(344121714);
        }
        else
        {
            mode = StringResolver.Decode(344121707);
        }

        // The mode parameter always comes last, after all property parameters.
        parameters.Add(StringResolver.Decode(344121686) + mode);
        builder.AppendLine(string.Format(StringResolver.Decode(344121790), string.Join(StringResolver.Decode(344078229), parameters), '{'));

        if (!GetContext().IsLocked && !GetContext().IsCaseSensitive)
        {
            builder.AppendLine(string.Format(StringResolver.Decode(344121818), '{'));
            Properties.ForEach(property => builder.AppendLine(
                StringResolver.Decode(344122443) + property.name + StringResolver.Decode(344080250) +
                TypeNames.ToJsonPropertyName(property.name, false) + StringResolver.Decode(344106979)));
            builder.AppendLine(string.Format(StringResolver.Decode(344121852), '}'));
        }

        builder.AppendLine(string.Format(StringResolver.Decode(344121832), '}'));
        builder.AppendLine();

        // Locked and case-sensitive contexts share one kind; only the writable mode uses the
        // other.
        string kind = GetContext().IsLocked || GetContext().IsCaseSensitive
            ? StringResolver.Decode(344121357)
            : StringResolver.Decode(344121365);
        builder.AppendLine(StringResolver.Decode(344121383) + kind + StringResolver.Decode(344121449));
        builder.AppendLine(string.Format(StringResolver.Decode(344121493), '{'));

        if (!GetContext().IsLocked && !GetContext().IsCaseSensitive)
        {
            builder.AppendLine(StringResolver.Decode(344121482) + GetContext().CustomTag() + StringResolver.Decode(344121535));
        }

        if (!string.IsNullOrEmpty(GetContext().Suffix))
        {
            builder.AppendLine(StringResolver.Decode(344121519) + GetContext().CustomTag() + StringResolver.Decode(344121538));
        }

        builder.AppendLine(StringResolver.Decode(344121584));

        if (!GetContext().IsLocked && !GetContext().IsCaseSensitive)
        {
            builder.AppendLine(StringResolver.Decode(344125201));
            builder.AppendLine(StringResolver.Decode(344125246));
        }

        builder.AppendLine(StringResolver.Decode(344125263));
        builder.AppendLine(string.Format(StringResolver.Decode(344125294), '}'));
        builder.AppendLine(string.Format(StringResolver.Decode(344121832), '}'));
        builder.AppendLine();

        // Table scripts are appended inside the class, before its closing brace.
        foreach (string script in BuildTableScripts())
        {
            builder.AppendLine(script);
        }

        builder.AppendLine(string.Format(StringResolver.Decode(344111850), '}'));
        builder.AppendLine();
        return builder;
    }

    /// <summary>
    /// Builds one script for each group without a label; labelled groups are skipped entirely.
    /// </summary>
    private IEnumerable<string> BuildTableScripts()
    {
        var scripts = new List<string>();
        foreach (ItemGroup group in Entities)
        {
            if (!string.IsNullOrEmpty(group.label))
            {
                continue;
            }

            // Key columns are found by comparing each item's type name, lowercased, against one
            // fixed name.
            bool hasKeys = group.items.Any(item => item.parent.Name.ToLower() == StringResolver.Decode(344122406));
            string[] keyNames = hasKeys
                ? group.items
                    .Where(item => item.parent.Name.ToLower() == StringResolver.Decode(344122406))
                    .Select(item => item.name)
                    .ToArray()
                : new string[0];

            var script = new StringBuilder();
            script.AppendLine(StringResolver.Decode(344125337));
            script.AppendLine(StringResolver.Decode(344125318) + group.name);

            // Hidden items are emitted as name and default-value pairs on a single line, and only
            // if at least one hidden item exists.
            if (group.items.Any(item => item.isHidden))
            {
                IEnumerable<string> defaults = group.items
                    .Where(item => item.isHidden)
                    .Select(item => TypeNames.ToJsonPropertyName(item.name, false) + StringResolver.Decode(344122454) + ContractWriter.FormatDefaultValue(item));
                script.AppendLine(StringResolver.Decode(344125363) + string.Join(StringResolver.Decode(344078229), defaults));
            }

            script.AppendLine(StringResolver.Decode(344125350));

            string tableName = TypeNames.ToJsonPropertyName(group.name, false);
            string columns = string.Join(
                StringResolver.Decode(344078229),
                group.items.Select(item => string.Format(
                    StringResolver.Decode(344122421),
                    TypeNames.ToJsonPropertyName(item.name, false),
                    TypeNames.FormatTypeReference(item))));

            // Required groups omit the options argument that optional groups pass into the table
            // call.
            if (group.isRequired)
            {
                script.AppendLine(string.Format(StringResolver.Decode(344125395), tableName, columns, '{'));
            }
            else
            {
                script.AppendLine(string.Format(StringResolver.Decode(344125426), tableName, columns, TypeNames.FormatType(group.options), '{'));
            }

            // Every pair starts with false, so the prefix in the non-key branch is never emitted.
            List<Tuple<bool, SettingsNode>> columnPairs = group.items
                .Select(item => new Tuple<bool, SettingsNode>(false, item))
                .ToList();

            script.AppendLine(string.Format(StringResolver.Decode(344124931), '{'));
            // With no items, the block holds only its opening and closing lines.
            if (columnPairs.Any())
            {
                columnPairs.ForEach(pair =>
                {
                    string columnName = pair.Item2.name;
                    string value;
                    // Key columns are bound from their own column name, and every other column
                    // from its JSON property name.
                    if (hasKeys && keyNames.Contains(columnName))
                    {
                        value = StringResolver.Decode(344122481) + columnName + StringResolver.Decode(344077387);
                    }
                    else
                    {
                        value = (pair.Item1 ? StringResolver.Decode(344122488) : string.Empty) + TypeNames.ToJsonPropertyName(columnName, false);
                    }

                    script.AppendLine(StringResolver.Decode(344122443) + columnName + StringResolver.Decode(344080250) + value + StringResolver.Decode(344106979));
                });
            }

            script.AppendLine(string.Format(StringResolver.Decode(344125294), '}'));

            // In locked or case-sensitive mode the return type depends only on whether the group
            // is required; otherwise it depends on whether the group has keys.
            string returnType;
            if (GetContext().IsLocked || GetContext().IsCaseSensitive)
            {
                returnType = group.isRequired ? StringResolver.Decode(344124988) : StringResolver.Decode(344125008);
            }
            else if (hasKeys)
            {
                returnType = StringResolver.Decode(344124992);
            }
            else
            {
                returnType = StringResolver.Decode(344125026);
            }

            // Groups with keys add one lookup line per key, in item order, before the return line.
            if (hasKeys)
            {
                script.AppendLine(StringResolver.Decode(344125072));
                script.AppendLine(StringResolver.Decode(344125115));
                foreach (string key in keyNames)
                {
                    script.AppendLine(StringResolver.Decode(344125144) + key + StringResolver.Decode(344125170) + key + StringResolver.Decode(344125176));
                }

                script.AppendLine(StringResolver.Decode(344125159) + returnType + StringResolver.Decode(344124676) + group.name + StringResolver.Decode(344124716));
            }
            else
            {
                script.AppendLine(StringResolver.Decode(344125159) + returnType + StringResolver.Decode(344124676) + group.name + StringResolver.Decode(344124739));
            }

            script.AppendLine(StringResolver.Decode(344124744));
            scripts.Add(script.ToString());
        }

        return scripts;
    }
}
