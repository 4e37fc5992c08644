/*
 * Writes a schema for a type to a stream. A null replacer gets a case-sensitive default and a null
 * factory gets a ClassGeneratorFactory. The root type is written first, which fills the referenced
 * set, and then referenced and collected types are added in name order before the entries are
 * written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class SchemaWriter
{
    public static void WriteSchema(Stream stream, Type type, string name, TagReplacer replacer, CommandFactoryBase factory, bool flag)
    {
        TagReplacer activeReplacer = replacer ?? new TagReplacer { isCaseSensitive = true };
        CommandFactoryBase activeFactory = factory ?? new ClassGeneratorFactory();

        ArchiveWriter2 writer = new ArchiveWriter2(activeReplacer, stream, activeFactory, flag);
        HashSet<Type> referencedTypes;
        writer.lcx(name, null, null, type, true, out referencedTypes, 0);

        Dictionary<string, string> registry = new Dictionary<string, string>();
        // Sorting by Name makes the order independent of the HashSet's order, and every
        // registration shares one registry.
        foreach (Type referencedType in referencedTypes.OrderBy(t => t.Name))
        {
            writer.Register(referencedType, registry);
        }

        foreach (Type collectedType in writer.lcb.OrderBy(t => t.Name))
        {
            writer.AddType(collectedType);
        }

        writer.WriteEntries();
    }
}
