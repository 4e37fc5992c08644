/*
 * Implements IResolver by building a ScriptGenerator over a copy of the groups, with summaries
 * enabled and the given indent level, and returning it as a SourceCodeGenerator.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class DocumentBuilder : IResolver
{
    public SourceCodeGenerator Resolve(TextSubstitutor substitutor, List<ItemGroup> groups, List<SettingsNode> nodes, int indentLevel)
    {
        ScriptGenerator generator = new ScriptGenerator(substitutor, groups.ToList(), nodes);
        generator.SetEnableSummary(true);
        generator.SetIndentLevel(indentLevel);
        return generator;
    }
}
