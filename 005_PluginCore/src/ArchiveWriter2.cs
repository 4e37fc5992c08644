using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;

sealed class ArchiveWriter2 : Describer
{
    CommandFactoryBase commandFactory;
    ModelSource modelSource;
    Dictionary<string, string> typeMap;
    readonly TagReplacer tagReplacer;
    readonly List<Type> types = new List<Type>();

    public ArchiveWriter2(TagReplacer a, Stream b, CommandFactoryBase c, bool d = false) :
        base(b, d)
    {
        lbz = true;
        tagReplacer = a;
        commandFactory = c;
    }

    protected override void __nee344e06aa9633f7e7adca07(string a, IEnumerable<ClassInfo> b, List<ConverterInfo> c, HashSet<string> d)
    {
        tagReplacer.SetCurrentTag(a);
        modelSource = commandFactory.__n543fc2caed677eb3a30a2fe3(tagReplacer, b.ToList(), c, lcc);
    }

    public override void AddType(Type a)
    {
        types.Add(a);
    }
    public override void Register(Type a, Dictionary<string, string> b = null)
    {
        types.Add(a);
        // Each call replaces the map kept from the previous call, so only the last one is used.
        typeMap = b;
    }

    protected override bool ShouldSerialize(MemberInfo p)
    {
        // Members carrying IgnoreAttribute are never serialized, without asking the base rule.
        if (HasIgnoreAttribute(p))
        {
            return false;
        }
        return base.ShouldSerialize(p);
    }
    static bool HasIgnoreAttribute(MemberInfo p)
    {
        return p.GetCustomAttribute(typeof(IgnoreAttribute)) != null;
    }

    public override void WriteEntries()
    {
        if (modelSource != null)
        {
            // The flag tells the model source whether output goes to an archive rather than a
            // single stream.
            ImportSource b = modelSource.equ(lce != null);
            Write(b.GetSource(), tagReplacer.GetEmptyValue(), b.GetLabel());
        }
        bool a0 = lce != null;
        TypeCollector ir = new TypeCollector();
        ir.kgl(a0);
        List<Type> a1 = ThisType();
        TypeGraph vi = ir.kgs(tagReplacer, a1, typeMap);
        // Paths from the first group end with the suffix; paths from the second group do not.
        foreach (ImportSource a2 in vi.ere())
        {
            Write(a2.GetSource(), tagReplacer.GetPrefix() + StringTable.cxg(-417466863) + a2.Path + StringTable.cxg(-417466863) + tagReplacer.GetSuffix(), a2.GetLabel());
        }
        foreach (ImportSource a3 in vi.erd())
        {
            Write(a3.GetSource(), tagReplacer.GetPrefix() + StringTable.cxg(-417466863) + a3.Path, a3.GetLabel());
        }
        // The base entries are written last, after the model source and collected types.
        base.WriteEntries();
    }
    private List<Type> ThisType()
    {
        return types;
    }
    /// <summary>
    /// Wraps source a between the same three banner lines at top and bottom, then stores it under
    /// path b with label c when an archive is open.
    /// </summary>
    void Write(string a, string b, string c)
    {
        StreamWriter d = GetStream();
        StringBuilder e = new StringBuilder();
        e.AppendLine(StringTable.cxg(-417482039));
        e.AppendLine(StringTable.cxg(-417482199));
        e.AppendLine(StringTable.cxg(-417482114));
        e.AppendLine();
        e.Append(a);
        e.AppendLine();
        e.AppendLine(StringTable.cxg(-417482039));
        e.AppendLine(StringTable.cxg(-417482199));
        e.AppendLine(StringTable.cxg(-417482114));
        d.Write(e.ToString());
        Temp(d, b, c);
    }
    StreamWriter GetStream()
    {
        // In archive mode each entry gets its own in-memory writer, so entries never mix;
        // otherwise all text shares one output writer.
        if (lce != null)
            return new StreamWriter(new MemoryStream());
        else
            return lcd;
    }
    void Temp(StreamWriter a, string b, string c)
    {
        // With no archive the text already went straight to the shared output writer, so there is
        // nothing to copy.
        if (lce == null)
            return;
        // Flushing pushes the banner text buffered in the writer into the memory stream; without
        // it the archive entry could be empty or cut short.
        a.Flush();
        // Rewind so CopyTo reads the whole entry from the start rather than from the end of what
        // was just written.
        a.BaseStream.Seek(0, SeekOrigin.Begin);
        try
        {
            // The entry name is the path b joined with the label c in camel case plus a fixed
            // extension, so two writes with the same path and label produce two entries with one
            // name.
            using (Stream d = lce.CreateEntry(Path.Combine(b, TypeScriptNameHelper.ToCamelCaseName(c, false) + StringTable.cxg(-417481813)), CompressionLevel.Optimal).Open())
            {
                a.BaseStream.CopyTo(d);
            }
        }
        catch (Exception) { }
    }
}
