/*
 * Gathers types and a type definition through the ContractWriter callbacks, then on Finish writes
 * generated source entries. When an Archive exists, each entry goes into its own zip entry;
 * otherwise every entry goes to the base writer's stream. WriteTypeDefinition resolves a
 * SourceCodeGenerator through the injected IResolver. WriteTypeSignature and WriteTypeReference
 * collect types, and the reference map, that Finish reads later, so Finish must run after them.
 * Each entry's content sits between the same three decoded lines, repeated before and after.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

internal sealed class ArchiveExporter : ContractWriter
{
    /// <summary>
    /// Supplied by the constructor and used only in WriteTypeDefinition.
    /// </summary>
    private IResolver _resolver;
    /// <summary>
    /// Stays null until WriteTypeDefinition runs; while it is null, Finish writes no generator
    /// entry.
    /// </summary>
    private SourceCodeGenerator _generator;
    /// <summary>
    /// Only the map from the latest WriteTypeReference call is kept, and a call without one sets it
    /// back to null.
    /// </summary>
    private Dictionary<string, string> _references;
    private readonly TextSubstitutor _substitutor;
    /// <summary>
    /// Both type-writing overrides append to this list in call order, and a type added twice
    /// appears twice.
    /// </summary>
    private readonly List<Type> _types = new List<Type>();

    public ArchiveExporter(TextSubstitutor substitutor, Stream stream, IResolver resolver, bool isExportZip = false)
        : base(stream, isExportZip)
    {
        IsDataContract = true;
        _substitutor = substitutor;
        _resolver = resolver;
    }

    protected override void WriteTypeDefinition(string name, IEnumerable<ItemGroup> groups, List<SettingsNode> nodes, HashSet<string> usedNames)
    {
        // The name is stored on the shared substitutor before the substitutor is handed to the
        // resolver.
        _substitutor.SetCustomTag(name);
        // A later call replaces the generator, so Finish emits only the last definition;
        // ContractVersion is passed as the resolver's indent level.
        _generator = _resolver.Resolve(_substitutor, groups.ToList(), nodes, ContractVersion);
    }

    public override void WriteTypeSignature(Type type)
    {
        _types.Add(type);
    }

    public override void WriteTypeReference(Type type, Dictionary<string, string> references = null)
    {
        _types.Add(type);
        _references = references;
    }

    protected override bool IsIgnoredMember(MemberInfo member)
    {
        // A member carrying ContractMarkerAttribute is ignored whatever the base rules say; any
        // other member falls through to the base check.
        if (HasContractMarker(member))
            return true;
        return base.IsIgnoredMember(member);
    }

    private static bool HasContractMarker(MemberInfo member)
    {
        return member.GetCustomAttribute(typeof(ContractMarkerAttribute)) != null;
    }

    public override void Finish()
    {
        ConfigEntry entry;
        if (_generator != null)
        {
            // Whether an archive exists is passed to the generator, so archive output and stream
            // output can differ.
            entry = _generator.Generate(Archive != null);
            WriteEntry(entry.GetContent(), _substitutor.EmptyTag(), entry.GetName());
        }
        bool includeReferences = Archive != null;
        CodeGenerator codeGenerator = new CodeGenerator();
        codeGenerator.SetIncludeReferences(includeReferences);
        List<Type> types = GetTypes();
        ItemGroups groups = codeGenerator.GenerateFiles(_substitutor, types, _references);
        // Secondary files go under the open tag, the item path and the close tag, joined by the
        // same decoded separator.
        foreach (ConfigEntry item in groups.GetSecondary())
        {
            WriteEntry(item.GetContent(),
                _substitutor.OpenTag() + StringResolver.Decode(344105391) + item.Path + StringResolver.Decode(344105391) + _substitutor.CloseTag(),
                item.GetName());
        }
        // Primary files go under the open tag and the item path only, without the close tag.
        foreach (ConfigEntry item in groups.GetPrimary())
        {
            WriteEntry(item.GetContent(), _substitutor.OpenTag() + StringResolver.Decode(344105391) + item.Path, item.GetName());
        }
        // The base Finish runs only after every entry has been written.
        base.Finish();
    }

    private List<Type> GetTypes()
    {
        return _types;
    }

    private void WriteEntry(string content, string folder, string name)
    {
        // With an archive, each entry gets a fresh memory-backed writer; without one, all entries
        // append to the shared base writer and CopyToArchive returns at once.
        StreamWriter writer = GetWriter();
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(StringResolver.Decode(344124791));
        sb.AppendLine(StringResolver.Decode(344124823));
        sb.AppendLine(StringResolver.Decode(344124864));
        sb.AppendLine();
        sb.Append(content);
        sb.AppendLine();
        sb.AppendLine(StringResolver.Decode(344124791));
        sb.AppendLine(StringResolver.Decode(344124823));
        sb.AppendLine(StringResolver.Decode(344124864));
        writer.Write(sb.ToString());
        CopyToArchive(writer, folder, name);
    }

    private StreamWriter GetWriter()
    {
        if (Archive != null)
            return new StreamWriter(new MemoryStream());
        return Writer;
    }

    private void CopyToArchive(StreamWriter writer, string folder, string name)
    {
        if (Archive == null)
            return;
        // The flush and rewind let CopyTo start at the first byte written; without them the zip
        // entry would miss the buffered content.
        writer.Flush();
        writer.BaseStream.Seek(0L, SeekOrigin.Begin);
        try
        {
            // The entry name is the folder joined with the name converted by
            // TypeNames.ToJsonPropertyName plus a decoded suffix.
            string entryName = Path.Combine(folder, TypeNames.ToJsonPropertyName(name, false) + StringResolver.Decode(344124437));
            // An exception while creating or copying the entry is caught and dropped, so Finish
            // goes on to the next entry.
            using (Stream entryStream = Archive.CreateEntry(entryName, CompressionLevel.Optimal).Open())
            {
                writer.BaseStream.CopyTo(entryStream);
            }
        }
        catch (Exception)
        {
        }
    }
}
