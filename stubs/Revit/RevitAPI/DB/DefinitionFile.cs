// Part of the Revit stand-in: the shared parameter file (DefinitionFile, its groups and definitions,
// ExternalDefinition). The file is the host's tab-separated text: GROUP lines (id, name) and PARAM
// lines (guid, name, data type, data category, group id, visible); it is written again on each change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type) { Name = name; Type = type; }
        public string Name { get; set; }
        public ParameterType Type { get; set; }
        public bool Visible { get; set; } = true;
        public Guid GUID { get; set; } = Guid.Empty;
    }

    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, ParameterType type, Guid guid, bool visible, DefinitionGroup group) : base(name)
        {
            ParameterType = type; GUID = guid; Visible = visible; OwnerGroup = group;
        }
        public Guid GUID { get; }
        public bool Visible { get; }
        public DefinitionGroup OwnerGroup { get; }
    }

    public class Definitions : IEnumerable
    {
        readonly DefinitionGroup group;
        internal readonly List<ExternalDefinition> items = new List<ExternalDefinition>();
        internal Definitions(DefinitionGroup group) { this.group = group; }
        public int Size => items.Count;
        public Definition this[string name] => items.FirstOrDefault(d => d.Name == name);
        public IEnumerator GetEnumerator() => items.GetEnumerator();

        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (items.Any(d => d.Name == options.Name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The group already holds a definition of that name.");
            var d = new ExternalDefinition(options.Name, options.Type, options.GUID == Guid.Empty ? Guid.NewGuid() : options.GUID, options.Visible, group);
            items.Add(d);
            group.File.Save();
            return d;
        }
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, int id, string name) { File = file; Id = id; Name = name; Definitions = new Definitions(this); }
        internal DefinitionFile File { get; }
        internal int Id { get; }
        public string Name { get; }
        public Definitions Definitions { get; }
    }

    public class DefinitionGroups : IEnumerable
    {
        readonly DefinitionFile file;
        internal readonly List<DefinitionGroup> items = new List<DefinitionGroup>();
        internal DefinitionGroups(DefinitionFile file) { this.file = file; }
        public int Size => items.Count;
        public DefinitionGroup this[string name] => items.FirstOrDefault(g => g.Name == name);
        public IEnumerator GetEnumerator() => items.GetEnumerator();

        public DefinitionGroup Create(string name)
        {
            if (this[name] != null) throw new Autodesk.Revit.Exceptions.ArgumentException("The group already exists.");
            var g = new DefinitionGroup(file, items.Count == 0 ? 1 : items.Max(i => i.Id) + 1, name);
            items.Add(g);
            file.Save();
            return g;
        }
    }

    public class DefinitionFile
    {
        internal DefinitionFile(string path)
        {
            Filename = path;
            Groups = new DefinitionGroups(this);
            var lines = File.ReadAllLines(path).Select(l => l.Split('\t')).ToList();
            foreach (var f in lines.Where(f => f[0] == "GROUP" && f.Length >= 3))
                Groups.items.Add(new DefinitionGroup(this, int.Parse(f[1]), f[2]));
            foreach (var f in lines.Where(f => f[0] == "PARAM" && f.Length >= 7))
            {
                var g = Groups.items.FirstOrDefault(x => x.Id == int.Parse(f[5]));
                var type = Enum.GetValues(typeof(ParameterType)).Cast<ParameterType>().FirstOrDefault(t => t.ToString().Equals(f[3], StringComparison.OrdinalIgnoreCase));
                g?.Definitions.items.Add(new ExternalDefinition(f[2], type, new Guid(f[1]), f[6] != "0", g));
            }
        }

        public string Filename { get; }
        public DefinitionGroups Groups { get; }

        internal void Save()
        {
            var lines = new List<string> { "*META\tVERSION\tMINVERSION", "META\t2\t1", "*GROUP\tID\tNAME" };
            lines.AddRange(Groups.items.Select(g => "GROUP\t" + g.Id + "\t" + g.Name));
            lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE");
            lines.AddRange(Groups.items.SelectMany(g => g.Definitions.items.Select(d =>
                "PARAM\t" + d.GUID + "\t" + d.Name + "\t" + d.ParameterType.ToString().ToUpperInvariant() + "\t\t" + g.Id + "\t" + (d.Visible ? 1 : 0))));
            File.WriteAllLines(Filename, lines);
        }
    }
}
