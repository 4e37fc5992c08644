/*
 * Builds a ClassCodeGenerator over a new list copied from the classes, with header output on and
 * the caller's indent level.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ClassGeneratorFactory : CommandFactoryBase
{
    public ModelSource __n543fc2caed677eb3a30a2fe3(TagReplacer tags, List<ClassInfo> classes, List<ConverterInfo> converters, int indentLevel)
    {
        ClassCodeGenerator generator = new ClassCodeGenerator(tags, classes.ToList(), converters);
        generator.SetEmitHeader(true);
        generator.SetIndentLevel(indentLevel);

        return generator;
    }
}
