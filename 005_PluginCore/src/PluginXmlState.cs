/*
 * Holds one page's upload settings and converts them to and from XML: the primary and secondary
 * discipline, a name-format index, the reference name, the discipline selection, key/value
 * mappings and the model generation. BuildPageXml writes them as a root element prefixed by the
 * file's selected dropdown id. LoadFromFragment parses the same layout out of a view fragment's
 * GeometrySelection text and updates only what it finds. All element and attribute names come from
 * StringTable, so the writer and reader match only while they use the same table entries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PluginCore.RPC;
using PluginCore.Upload.Models;
using PluginCore.Upload.RPC.Models;

internal sealed class PluginXmlState
{
    private string primaryDiscipline;
    private string secondaryDiscipline;
    private PluginWeb_DisciplineSelection disciplineSelection;
    /// <summary>
    /// Stays null until LoadMappings runs; after that it and mappings refer to the same dictionary.
    /// </summary>
    private Dictionary<string, string> parsedMappings;
    private Dictionary<string, string> mappings;
    private string referenceName;
    private ModelGeneration modelGeneration;

    /// <summary>
    /// Model generation is not set here and keeps its enum default until LoadFromFragment assigns
    /// it.
    /// </summary>
    public PluginXmlState()
    {
        NameFormatIndex = 0;
        SetPrimaryDiscipline(string.Empty);
        SetSecondaryDiscipline(string.Empty);
        SetDisciplineSelection(new PluginWeb_DisciplineSelection());
        SetMappings(new Dictionary<string, string>());
        SetReferenceName(null);
    }

    /// <summary>
    /// BuildPageXml writes it as a decimal string and LoadFromFragment reads it back with
    /// int.TryParse, so a value that does not parse keeps the current index.
    /// </summary>
    public int NameFormatIndex { get; private set; }

    public string GetPrimaryDiscipline()
    {
        return primaryDiscipline;
    }

    private void SetPrimaryDiscipline(string value)
    {
        primaryDiscipline = value;
    }

    public string GetSecondaryDiscipline()
    {
        return secondaryDiscipline;
    }

    private void SetSecondaryDiscipline(string value)
    {
        secondaryDiscipline = value;
    }

    public PluginWeb_DisciplineSelection GetDisciplineSelection()
    {
        return disciplineSelection;
    }

    public void SetDisciplineSelection(PluginWeb_DisciplineSelection value)
    {
        disciplineSelection = value;
    }

    private Dictionary<string, string> GetParsedMappings()
    {
        return parsedMappings;
    }

    private void SetParsedMappings(Dictionary<string, string> value)
    {
        parsedMappings = value;
    }

    private Dictionary<string, string> GetMappings()
    {
        return mappings;
    }

    private void SetMappings(Dictionary<string, string> value)
    {
        mappings = value;
    }

    public string GetReferenceName()
    {
        return referenceName;
    }

    public void SetReferenceName(string value)
    {
        referenceName = value;
    }

    public ModelGeneration GetModelGeneration()
    {
        return modelGeneration;
    }

    private void SetModelGeneration(ModelGeneration value)
    {
        modelGeneration = value;
    }

    /// <summary>
    /// The result is not a single XML document: any selected dropdown id is prepended as plain
    /// text, so an id "7" gives "7" followed by the serialized root element. Optional attributes
    /// such as the reference name, the selection name and the discipline fields are left out when
    /// they are empty.
    /// </summary>
    public string BuildPageXml(string selectionName, PluginWeb_File file)
    {
        string result = string.Empty;
        string selectedId = DropdownPropertyDefinition.GetSelectedId(file);
        if (!string.IsNullOrEmpty(selectedId))
        {
            result += selectedId;
        }

        XElement root = new XElement(StringTable.Get(-417508863));
        XElement disciplines = new XElement(StringTable.Get(-417508459));
        disciplines.SetAttributeValue(StringTable.Get(-417508375), GetPrimaryDiscipline());
        disciplines.SetAttributeValue(StringTable.Get(-417508356), GetSecondaryDiscipline());
        root.Add(disciplines);
        root.SetAttributeValue(StringTable.Get(-417508367), NameFormatIndex.ToString());
        if (!string.IsNullOrEmpty(GetReferenceName()))
        {
            root.SetAttributeValue(StringTable.Get(-417573491), GetReferenceName());
        }

        WriteDisciplineSelection(root);
        // GetMappings starts empty and is replaced when LoadMappings runs.
        WriteMappings(root);
        if (!string.IsNullOrEmpty(selectionName))
        {
            root.SetAttributeValue(StringTable.Get(-417508387), selectionName);
        }

        XElement generation = new XElement(StringTable.Get(-417508397));
        // The enum is stored through its string form, which Enum.Parse in LoadFromFragment reads
        // back by member name.
        generation.SetAttributeValue(StringTable.Get(-417508551), GetModelGeneration());
        root.Add(generation);
        result += root.ToString();
        return result;
    }

    /// <summary>
    /// A null fragment or selection, or text without the marker, leaves all state untouched.
    /// Parsing starts at the marker's first ordinal match, which drops any text before it. The text
    /// from there on must be well-formed XML, or XDocument.Parse throws.
    /// </summary>
    public void LoadFromFragment(ViewFragment fragment)
    {
        if (fragment?.GeometrySelection == null)
        {
            return;
        }

        string xml = fragment.GeometrySelection;
        int start = xml.IndexOf(StringTable.Get(-417508557), StringComparison.Ordinal);
        if (start < 0)
        {
            return;
        }

        xml = xml.Substring(start);
        XDocument document = XDocument.Parse(xml);
        XElement disciplines = document.Root.Element(StringTable.Get(-417508459));
        // Both disciplines are reset to empty only when the disciplines element is present;
        // otherwise their previous values stay.
        if (disciplines != null)
        {
            XAttribute primary = disciplines.Attribute(StringTable.Get(-417508375));
            XAttribute secondary = disciplines.Attribute(StringTable.Get(-417508356));
            SetPrimaryDiscipline(primary == null ? string.Empty : primary.Value);
            SetSecondaryDiscipline(secondary == null ? string.Empty : secondary.Value);
        }

        XAttribute nameFormat = document.Root.Attribute(StringTable.Get(-417508367));
        int nameFormatIndex;
        if (nameFormat != null && int.TryParse(nameFormat.Value, out nameFormatIndex))
        {
            NameFormatIndex = nameFormatIndex;
        }

        XAttribute reference = document.Root.Attribute(StringTable.Get(-417573491));
        if (reference != null)
        {
            SetReferenceName(reference.Value);
        }

        LoadDisciplineSelection(document);
        LoadMappings(document);
        // A missing element or attribute yields None, but a value that does not name a
        // ModelGeneration member makes Enum.Parse throw.
        XAttribute generation = document.Root.Element(StringTable.Get(-417573477))?.Attribute(StringTable.Get(-417508551));
        SetModelGeneration(generation == null
            ? ModelGeneration.None
            : (ModelGeneration)Enum.Parse(typeof(ModelGeneration), generation.Value));
    }

    /// <summary>
    /// Updates the existing selection object in place. The discipline comes from the first source
    /// that exists: a root discipline attribute, then a root constant attribute, then the
    /// attributes of a child element. Only that last branch overwrites all four fields, writing
    /// null for missing attributes; the first two change just the fields they read. The
    /// sub-discipline then follows the same root-level order, a plain attribute before a constant
    /// one.
    /// </summary>
    private void LoadDisciplineSelection(XDocument document)
    {
        XAttribute discipline = document.Root.Attribute(StringTable.Get(-417508769));
        XAttribute constantDiscipline = document.Root.Attribute(StringTable.Get(-417508748));
        if (discipline != null)
        {
            GetDisciplineSelection().Discipline = discipline.Value;
        }
        else if (constantDiscipline != null)
        {
            GetDisciplineSelection().ConstantDiscipline = true;
            GetDisciplineSelection().ConstantValueDiscipline = constantDiscipline.Value;
        }
        else
        {
            XElement element = document.Root.Element(StringTable.Get(-417508767));
            XAttribute constantAttribute = element?.Attribute(StringTable.Get(-417508748));
            XAttribute disciplineAttribute = element?.Attribute(StringTable.Get(-417508769));
            XAttribute subDisciplineAttribute = element?.Attribute(StringTable.Get(-417508434));
            GetDisciplineSelection().ConstantValueDiscipline = constantAttribute == null ? null : constantAttribute.Value;
            GetDisciplineSelection().ConstantDiscipline = constantAttribute != null;
            GetDisciplineSelection().Discipline = disciplineAttribute == null ? null : disciplineAttribute.Value;
            GetDisciplineSelection().SubDiscipline = subDisciplineAttribute == null ? null : subDisciplineAttribute.Value;
        }

        XAttribute subDiscipline = document.Root.Attribute(StringTable.Get(-417508434));
        XAttribute constantSubDiscipline = document.Root.Attribute(StringTable.Get(-417573398));
        if (subDiscipline != null)
        {
            GetDisciplineSelection().SubDiscipline = subDiscipline.Value;
            return;
        }

        if (constantSubDiscipline != null)
        {
            GetDisciplineSelection().ConstantSubDiscipline = true;
            GetDisciplineSelection().ConstantValueSubDiscipline = constantSubDiscipline.Value;
        }
    }

    /// <summary>
    /// Mirrors the root-level attributes that LoadDisciplineSelection reads. A constant value is
    /// written instead of the plain discipline, and the same holds for the sub-discipline, so a
    /// reload takes the same branch.
    /// </summary>
    private void WriteDisciplineSelection(XElement element)
    {
        if (GetDisciplineSelection().ConstantDiscipline)
        {
            element.SetAttributeValue(StringTable.Get(-417508748), GetDisciplineSelection().ConstantValueDiscipline);
        }
        else if (!string.IsNullOrEmpty(GetDisciplineSelection().Discipline))
        {
            element.SetAttributeValue(StringTable.Get(-417508769), GetDisciplineSelection().Discipline);
        }

        if (GetDisciplineSelection().ConstantSubDiscipline)
        {
            element.SetAttributeValue(StringTable.Get(-417573398), GetDisciplineSelection().ConstantValueSubDiscipline);
            return;
        }

        if (!string.IsNullOrEmpty(GetDisciplineSelection().SubDiscipline))
        {
            element.SetAttributeValue(StringTable.Get(-417508434), GetDisciplineSelection().SubDiscipline);
        }
    }

    /// <summary>
    /// Builds a fresh dictionary, so mappings from an earlier load are dropped even when the
    /// document has none. When a key repeats, the first element wins and later ones are skipped.
    /// </summary>
    private void LoadMappings(XDocument document)
    {
        SetParsedMappings(new Dictionary<string, string>());
        GetParsedMappings().Clear();
        foreach (XElement mapping in document.Root.Elements(StringTable.Get(-417504589)))
        {
            if (GetParsedMappings().ContainsKey(mapping.Attribute(StringTable.Get(-417504612)).Value))
            {
                continue;
            }

            GetParsedMappings().Add(
                mapping.Attribute(StringTable.Get(-417504612)).Value,
                mapping.Attribute(StringTable.Get(-417504623)).Value);
        }

        SetMappings(GetParsedMappings());
    }

    /// <summary>
    /// Emits one child element per pair, using the element and attribute names LoadMappings reads,
    /// so mappings survive a write and reload.
    /// </summary>
    private void WriteMappings(XElement element)
    {
        foreach (KeyValuePair<string, string> pair in GetMappings())
        {
            XElement mapping = new XElement(StringTable.Get(-417504589));
            mapping.SetAttributeValue(StringTable.Get(-417504612), pair.Key);
            mapping.SetAttributeValue(StringTable.Get(-417504623), pair.Value);
            element.Add(mapping);
        }
    }
}
