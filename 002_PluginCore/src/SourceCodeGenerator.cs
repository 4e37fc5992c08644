/*
 * Turns type metadata into generated source text. Generate joins the body and footer that
 * subclasses build and wraps them in a ConfigEntry tagged by the substitution context.
 * CollectTypeDeclarations gathers parent and option types from Properties and Entities, removes
 * duplicates by full name, and emits one declaration per distinct resolved type name. For
 * two-argument generic types it emits the key and value types, using a list value's element type.
 * Names that are primitive keywords are skipped, and a reserved base name raises
 * InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal abstract class SourceCodeGenerator
{
    protected readonly List<ItemGroup> Entities;
    protected readonly List<SettingsNode> Properties;
    private readonly TextSubstitutor context;

    protected abstract StringBuilder BuildBody(bool includeAll);
    protected abstract StringBuilder BuildFooter();

    /// <summary>
    /// Type names whose base part matches this set are rejected in ValidateTypeName.
    /// </summary>
    private readonly HashSet<string> reservedTypeNames = new HashSet<string>() { StringResolver.Decode(344122654) };

    public SourceCodeGenerator(TextSubstitutor context, List<ItemGroup> entities, List<SettingsNode> properties)
    {
        this.context = context;
        Entities = entities;
        Properties = properties;
    }

    public TextSubstitutor GetContext()
    {
        return context;
    }

    public ConfigEntry Generate(bool includeAll)
    {
        StringBuilder body = BuildBody(includeAll);
        StringBuilder footer = BuildFooter();
        var source = new StringBuilder();
        source.Append(body);
        source.Append(footer);
        return new ConfigEntry(GetContext().CustomTag(), source.ToString(), string.Empty);
    }

    protected string ResolveTypeName(TypeDescriptor2 type)
    {
        string name = TypeNames.FormatTypeInfo(type);
        return TrimArrayBrackets(name);
    }

    protected string ResolveTypeName(Type type)
    {
        string name = TypeNames.FormatType(type);
        return TrimArrayBrackets(name);
    }

    /// <summary>
    /// Cuts two characters at a time while the name ends with the decoded suffix, so repeated
    /// suffixes are all removed.
    /// </summary>
    protected string TrimArrayBrackets(string name)
    {
        while (name.EndsWith(StringResolver.Decode(344122636)))
        {
            name = name.Substring(0, name.Length - 2);
        }
        return name;
    }

    protected List<string> CollectTypeDeclarations()
    {
        var declarations = new List<string>();
        var seen = new HashSet<string>();
        foreach (TypeDescriptor2 type in CollectTypes())
        {
            if (!type.isGeneric)
            {
                AddTypeDeclaration(seen, ResolveTypeName(type), type.ResolveType(), declarations);
            }
            else
            {
                // Generic types are treated as two-argument pairs. A type with fewer arguments
                // throws here.
                Type keyType = type.GetTypeArguments()[0];
                Type valueType = type.GetTypeArguments()[1];
                // A list value is reduced to its element type, so the declaration names the item
                // type.
                if (ContractWriter.IsListType(valueType))
                {
                    valueType = valueType.GenericTypeArguments[0];
                }
                AddTypeDeclaration(seen, ResolveTypeName(keyType), keyType, declarations);
                AddTypeDeclaration(seen, ResolveTypeName(valueType), valueType, declarations);
            }
        }
        return declarations;
    }

    private void ValidateTypeName(string typeName)
    {
        // Only the part before the first decoded marker is checked against the reserved names.
        int index = typeName.IndexOf(StringResolver.Decode(344100779));
        string baseName = index != -1 ? typeName.Substring(0, index) : typeName;
        if (reservedTypeNames.Contains(baseName))
        {
            throw new InvalidCastException(StringResolver.Decode(344122683) + baseName + StringResolver.Decode(344122663));
        }
    }

    private void AddTypeDeclaration(HashSet<string> seen, string name, Type type, List<string> declarations)
    {
        // Deduplication is by resolved name, so the first type to produce a name wins.
        if (seen.Contains(name))
        {
            return;
        }
        seen.Add(name);
        // Primitive keyword names are marked as seen but never declared.
        if (!TypeNames.IsPrimitiveKeyword(name))
        {
            ValidateTypeName(type.Name);
            string namespacePath = TypeNames.GetNamespacePath(type);
            string path = StringResolver.Decode(344077387);
            // If the context has no key for the namespace, the path is prefixed with the context's
            // opening tag and a separator.
            if (!GetContext().ContainsAnyKey(namespacePath))
            {
                path = path + StringResolver.Decode(344122863) + GetContext().OpenTag() + StringResolver.Decode(344105391);
            }
            // Replacements are applied after the key check, so that check sees the raw namespace.
            namespacePath = GetContext().ApplyReplacements(namespacePath);
            path = path + namespacePath + StringResolver.Decode(344105391) + TypeNames.ToJsonPropertyName(name, false) + StringResolver.Decode(344077387);
            // The braces are passed as format arguments instead of being written into the format
            // string.
            declarations.Add(string.Format(StringResolver.Decode(344122390), new object[] { '{', name, '}', path }));
        }
    }

    private List<TypeDescriptor2> CollectTypes()
    {
        var types = new Dictionary<string, TypeDescriptor2>();
        foreach (SettingsNode property in Properties)
        {
            // Property parents are added before entity types, so a property's descriptor is kept
            // for a shared full name.
            if (types.ContainsKey(property.parent.ResolveType().FullName))
            {
                continue;
            }
            types.Add(property.parent.ResolveType().FullName, property.parent);
        }
        foreach (ItemGroup group in Entities)
        {
            foreach (SettingsNode item in group.items)
            {
                if (!types.ContainsKey(item.parent.ResolveType().FullName))
                {
                    types.Add(item.parent.ResolveType().FullName, item.parent);
                }
            }
            // Options whose type does not resolve are skipped. Item parents get no such check.
            if (group.options.ResolveType() != null && !types.ContainsKey(group.options.ResolveType().FullName))
            {
                types.Add(group.options.ResolveType().FullName, group.options);
            }
        }
        return types.Values.ToList();
    }
}
