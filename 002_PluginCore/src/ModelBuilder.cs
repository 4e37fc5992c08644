/*
 * Resolves to a SectionTextBuilder over the substitutor and groups, ignoring the settings list and
 * the integer argument.
 */
using System.Collections.Generic;

internal sealed class ModelBuilder : IResolver
{
    public SourceCodeGenerator Resolve(TextSubstitutor substitutor,
        List<ItemGroup> groups,
        List<SettingsNode> _, int __)
    {
        return new SectionTextBuilder(substitutor, groups);
    }
}
