/*
 * Turns a list of reflected CLR types into generated text entries. GenerateFiles first reads every
 * enum into a map keyed by full name. It then walks each non-enum type through DescribeClass,
 * which recurses into generic arguments, member types, nullable types and sequence element types,
 * filling shared class and enum maps so each full name is registered once. BuildClassFiles and
 * BuildEnumFiles then render those descriptors as ConfigEntry text, filtered by the optional name
 * prefix, and the enum entries are appended to the primary group. The getter and setter settings,
 * plus the substitutor stored by GenerateFiles, steer what the rendering writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

/// <summary>
/// Builds generated source text for classes and enumerations found by reflection.
/// </summary>
internal sealed class CodeGenerator
{
    /// <summary>Type name prefix that restricts which types are generated.</summary>
    private string namePrefix;

    /// <summary>If true, field references are written for generated wrappers.</summary>
    private bool includeFields;

    /// <summary>The text substitution options.</summary>
    private TextSubstitutor options;

    /// <summary>Prefix text placed before class names.</summary>
    private readonly string prefixText = string.Empty;

    /// <summary>If true, the prefix text is used for class names.</summary>
    private bool usePrefix = true;

    /// <summary>If true, references to other generated types are written.</summary>
    private bool includeReferences = true;

    /// <summary>The property template.</summary>
    private string propertyTemplate = StringResolver.Decode(344124327);

    /// <summary>
    /// Initializes a new instance of the <see cref="CodeGenerator"/> class.
    /// </summary>
    public CodeGenerator()
    {
    }

    /// <summary>Gets the name prefix.</summary>
    /// <returns>System.String.</returns>
    public string GetNamePrefix()
    {
        return namePrefix;
    }

    /// <summary>Sets the name prefix.</summary>
    public void SetNamePrefix(string value)
    {
        namePrefix = value;
    }

    /// <summary>Gets whether the prefix text is used.</summary>
    /// <returns>True if the prefix text is used.</returns>
    public bool GetUsePrefix()
    {
        return usePrefix;
    }

    /// <summary>Sets whether the prefix text is used.</summary>
    public void SetUsePrefix(bool value)
    {
        usePrefix = value;
    }

    /// <summary>Gets whether references are included.</summary>
    /// <returns>True if references are included.</returns>
    public bool GetIncludeReferences()
    {
        return includeReferences;
    }

    /// <summary>Sets whether references are included.</summary>
    public void SetIncludeReferences(bool value)
    {
        includeReferences = value;
    }

    /// <summary>Gets whether fields are included.</summary>
    /// <returns>True if fields are included.</returns>
    public bool GetIncludeFields()
    {
        return includeFields;
    }

    /// <summary>Sets whether fields are included.</summary>
    public void SetIncludeFields(bool value)
    {
        includeFields = value;
    }

    /// <summary>Gets the property template.</summary>
    /// <returns>System.String.</returns>
    public string GetPropertyTemplate()
    {
        return propertyTemplate;
    }

    /// <summary>Sets the property template.</summary>
    public void SetPropertyTemplate(string value)
    {
        propertyTemplate = value;
    }

    /// <summary>Gets the text substitution options.</summary>
    /// <returns>The options.</returns>
    public TextSubstitutor GetOptions()
    {
        return options;
    }

    /// <summary>Sets the text substitution options.</summary>
    private void SetOptions(TextSubstitutor value)
    {
        // Only GenerateFiles calls this, so GetOptions returns null until GenerateFiles has run,
        // and each run replaces the substitutor of the previous one.
        options = value;
    }

    /// <summary>Generates the files for the given types.</summary>
    /// <param name="substitutor">The text substitution options.</param>
    /// <param name="types">The types to generate.</param>
    /// <param name="names">Additional name mappings.</param>
    /// <returns>The generated file groups.</returns>
    public ItemGroups GenerateFiles(TextSubstitutor substitutor, List<Type> types, Dictionary<string, string> names)
    {
        // Stored first because BuildClassFiles reads it through GetOptions when it writes
        // reference paths.
        SetOptions(substitutor);
        Dictionary<string, StaticTypeDescriptor> enums = new Dictionary<string, StaticTypeDescriptor>();
        Dictionary<string, ClassDescriptor> classes = new Dictionary<string, ClassDescriptor>();
        IEnumerable<Type> enumTypes = types.Where((Type type) => type.IsEnum);
        IEnumerable<Type> otherTypes = types.Where((Type type) => !type.IsEnum);
        // Enums are read before classes. When DescribeClass later meets an enum member, ReadEnum
        // returns the descriptor already in the map instead of building a second one.
        foreach (Type enumType in enumTypes)
        {
            ReadEnum(enumType, enums);
        }

        foreach (Type otherType in otherTypes)
        {
            DescribeClass(otherType, classes, enums, names);
        }

        // Class entries come first in the primary group, and enum entries are appended after them,
        // so a consumer walking that list sees classes before enums.
        ItemGroups result = BuildClassFiles(classes.Values.ToList());
        {
            IEnumerable<ConfigEntry> enumFiles = BuildEnumFiles(enums.Values.ToList());
            result.GetPrimary().AddRange(enumFiles);
            return result;
        }
    }

    /// <summary>Describes a class and the types it refers to.</summary>
    /// <param name="type">The type to describe.</param>
    /// <param name="classes">The described classes.</param>
    /// <param name="enums">The described enumerations.</param>
    /// <param name="names">Additional name mappings.</param>
    /// <returns>The class descriptor, or null if the type is skipped.</returns>
    private ClassDescriptor DescribeClass(Type type, IDictionary<string, ClassDescriptor> classes, IDictionary<string, StaticTypeDescriptor> enums, IDictionary<string, string> names)
    {
        Type target = type;
        // The null FullName check must come before the map lookup, because Dictionary.ContainsKey
        // throws on a null key. Generic type parameters, for example, have a null FullName.
        if (target == typeof(Stream))
        {
            return null;
        }

        if (target.FullName == null)
        {
            return null;
        }

        // Returning the registered descriptor is what ends recursion for self-referencing or
        // mutually referencing types. Registration happens further down, before the member types
        // are walked.
        if (classes.ContainsKey(target.FullName))
        {
            return classes[target.FullName];
        }

        // Types whose full name starts with this constant yield null, so members of such types add
        // no field spec to the referring class.
        if (target.FullName.StartsWith(StringResolver.Decode(344124375)))
        {
            return null;
        }

        // Interfaces and static classes also report IsAbstract, so they are skipped as well.
        if (target.IsAbstract)
        {
            return null;
        }

        // A wrapper type is replaced by its wrapped argument. The argument is described in its
        // own right, so its descriptor and registration key belong to it, not to the wrapper.
        if (TypeNames.IsWrapperType(target))
        {
            return DescribeClass(TypeNames.GetWrappedArgument(target), classes, enums, names);
        }

        // Materialised once because the members are walked three more times below.
        // EnumerateMembers is an iterator, so without ToArray each pass would repeat the
        // reflection.
        TypeDescriptor[] members = EnumerateMembers(target).ToArray();
        Dictionary<string, TypeDescriptor> uniqueMembers = new Dictionary<string, TypeDescriptor>();
        // Keeps the first descriptor for each name. GetFields and GetProperties without
        // DeclaredOnly already return inherited public members, and the base-type walk can yield
        // them again. A renamed descriptor is yielded ahead of its plain twin, so the renamed one
        // wins.
        foreach (TypeDescriptor member in members)
        {
            if (!uniqueMembers.ContainsKey(member.Name))
            {
                uniqueMembers[member.Name] = member;
            }
        }

        // Filled only after the descriptor has been constructed with it, by the two member loops
        // below.
        List<FieldSpec> fields = new List<FieldSpec>();
        {
            IOrderedEnumerable<TypeDescriptor> sorted = SortMembers(uniqueMembers.Values);
            {
                ClassDescriptor descriptor = new ClassDescriptor(target, sorted.ToArray(), fields);
                // Generic arguments are described before this type is registered. For a type
                // Pair<A,B>, both A and B enter the map ahead of Pair itself.
                if (descriptor.IsGeneric())
                {
                    Type[] arguments = TypeNames.GetGenericArgumentsOrNull(target);
                    foreach (Type argument in arguments)
                    {
                        DescribeClass(argument, classes, enums, names);
                    }
                }

                // Add throws on a duplicate key, so the name is checked again after the
                // generic-argument recursion.
                if (!classes.ContainsKey(target.FullName))
                {
                    classes.Add(target.FullName, descriptor);
                }

                // Only class, simple value, nullable value and wrapper members can lead to another
                // class descriptor. This pass uses the raw members array, so a name yielded twice
                // is walked twice and can add two field specs for the same type.
                foreach (TypeDescriptor member in members.Where((TypeDescriptor candidate) =>
                    candidate.ClrType.IsClass ||
                    TypeNames.IsSimpleValueType(candidate.ClrType) ||
                    candidate.IsNullableValue() ||
                    TypeNames.IsWrapperType(candidate.ClrType)))
                {
                    ClassDescriptor referenced = null;
                    // A nullable member is described through its underlying struct; for example,
                    // int? is described as int. A null result from any branch, meaning a skipped
                    // type, adds no field spec.
                    if (member.IsNullableValue())
                    {
                        referenced = DescribeClass(Nullable.GetUnderlyingType(member.ClrType), classes, enums, names);
                    }
                    else if (member.IsSequence())
                    {
                        // Sequences are described through their element type, so a collection
                        // member points at the element's class rather than at the collection.
                        Type elementType = TypeNames.GetWrappedArgument(member.ClrType);
                        referenced = DescribeClass(elementType, classes, enums, names);
                    }
                    else
                    {
                        referenced = DescribeClass(member.ClrType, classes, enums, names);
                    }

                    if (referenced != null)
                    {
                        fields.Add(new FieldSpec(referenced));
                    }
                }

                // Nullable enums are unwrapped through their first generic argument, the T in
                // Nullable<T>. Both branches reuse an existing enum descriptor when ReadEnum
                // already has one.
                foreach (TypeDescriptor member in members.Where((TypeDescriptor candidate) => candidate.ClrType.IsEnum || candidate.IsNullableEnum()))
                {
                    if (member.IsNullableEnum())
                    {
                        StaticTypeDescriptor nullableEnum = ReadEnum(member.ClrType.GenericTypeArguments[0], enums);
                        if (nullableEnum != null)
                        {
                            fields.Add(new FieldSpec(nullableEnum));
                        }
                    }
                    else
                    {
                        StaticTypeDescriptor plainEnum = ReadEnum(member.ClrType, enums);
                        if (plainEnum != null)
                        {
                            fields.Add(new FieldSpec(plainEnum));
                        }
                    }
                }

                return descriptor;
            }
        }
    }

    /// <summary>Sorts members: id members first, then by name.</summary>
    /// <param name="members">The members to sort.</param>
    /// <returns>An IOrderedEnumerable&lt;TypeDescriptor&gt;</returns>
    private static IOrderedEnumerable<TypeDescriptor> SortMembers(IEnumerable<TypeDescriptor> members)
    {
        // OrderByDescending on a bool puts true before false. Members whose lowercased name equals
        // the constant come first, then members whose name ends with it, then the rest.
        IOrderedEnumerable<TypeDescriptor> byId = members.OrderByDescending((TypeDescriptor member) => member.Name.ToLower() == StringResolver.Decode(344066727));
        IOrderedEnumerable<TypeDescriptor> byIdSuffix = byId.ThenByDescending((TypeDescriptor member) => member.Name.ToLower().EndsWith(StringResolver.Decode(344066727)));
        // The last key compares the ASCII lookup form of the lowercased name, ignoring case. LINQ
        // ordering is stable, so ties keep their input order. For example, with names b and a,
        // neither matching the constant, a precedes b.
        return byIdSuffix.ThenBy((TypeDescriptor member) => StringExtensions.ToAsciiLookup(member.Name.ToLower()), StringComparer.InvariantCultureIgnoreCase);
    }

    /// <summary>Reads the values of an enumeration.</summary>
    /// <param name="type">The enumeration type.</param>
    /// <param name="enums">The described enumerations.</param>
    /// <returns>The enumeration descriptor.</returns>
    private static StaticTypeDescriptor ReadEnum(Type type, IDictionary<string, StaticTypeDescriptor> enums)
    {
        // Memoised by full name, so an enum used by several classes is read only once.
        if (enums.ContainsKey(type.FullName))
        {
            return enums[type.FullName];
        }

        // The public static members of an enum are its named constants. Each is parsed back and
        // unboxed to int, which requires the enum's underlying type to be int; unboxing a boxed
        // enum to another integral type throws InvalidCastException.
        IndexedName[] values = type.GetMembers(BindingFlags.Static | BindingFlags.Public)
            .Select((MemberInfo member) => new IndexedName(member.Name, (int)Enum.Parse(type, member.Name)))
            .ToArray();
        StaticTypeDescriptor descriptor = new StaticTypeDescriptor(type, values);
        enums.Add(type.FullName, descriptor);
        return descriptor;
    }

    /// <summary>Enumerates the public instance fields and properties of a type and its base types.</summary>
    /// <param name="type">The Type to process.</param>
    /// <returns>The member descriptors.</returns>
    protected IEnumerable<TypeDescriptor> EnumerateMembers(Type type)
    {
        // Inherited public instance fields are included here because DeclaredOnly is not set.
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object[] nameAttributes = field.GetCustomAttributes(typeof(ContractWriter.SerializedNameAttribute), true);

            // FirstOrDefault on an empty bool sequence gives false, so a member without the naming
            // attribute passes this test. Members are skipped when their attribute has Excluded
            // false, when they are marked NonSerialized, when they are extension-data slots, or
            // when they carry the contract marker.
            if (nameAttributes.Select((object attribute) => !((ContractWriter.SerializedNameAttribute)attribute).Excluded).FirstOrDefault() ||
                field.GetCustomAttributes(typeof(NonSerializedAttribute), true).Any() ||
                field.FieldType == typeof(ExtensionDataObject) || ShouldSkip(field))
            {
                continue;
            }

            // True only when the first JsonProperty attribute asks for null values to be ignored;
            // with no such attribute it is false.
            bool ignoresNull = field.GetCustomAttributes(typeof(JsonPropertyAttribute), true).Select((object attribute) => ((JsonPropertyAttribute)attribute).NullValueHandling == NullValueHandling.Ignore).FirstOrDefault();

            // When the attribute's Excluded is true, a descriptor carrying the attribute's name is
            // yielded. Control then falls through to yield a plain descriptor with the same member
            // name, and the name-keyed filter in DescribeClass keeps the first.
            if (nameAttributes.Select((object attribute) => ((ContractWriter.SerializedNameAttribute)attribute).Excluded).FirstOrDefault())
            {
                yield return new TypeDescriptor(field.Name, field.FieldType, ignoresNull, nameAttributes.Select((object attribute) => ((ContractWriter.SerializedNameAttribute)attribute).Name).FirstOrDefault());
            }

            yield return new TypeDescriptor(field.Name, field.FieldType, ignoresNull);
        }

        PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        foreach (PropertyInfo property in properties)
        {
            object[] nameAttributes = property.GetCustomAttributes(typeof(ContractWriter.SerializedNameAttribute), true);
            // Same skip rules as for fields.
            if (nameAttributes.Select((object attribute) => !((ContractWriter.SerializedNameAttribute)attribute).Excluded).FirstOrDefault() ||
                property.GetCustomAttributes(typeof(NonSerializedAttribute), true).Any() ||
                property.PropertyType == typeof(ExtensionDataObject) || ShouldSkip(property))
            {
                continue;
            }

            // Same null-handling rule as for fields.
            bool ignoresNull = property.GetCustomAttributes(typeof(JsonPropertyAttribute), true).Select((object attribute) => ((JsonPropertyAttribute)attribute).NullValueHandling == NullValueHandling.Ignore).FirstOrDefault();

            if (nameAttributes.Select((object attribute) => ((ContractWriter.SerializedNameAttribute)attribute).Excluded).FirstOrDefault())
            {
                yield return new TypeDescriptor(property.Name, property.PropertyType, ignoresNull, nameAttributes.Select((object attribute) => ((ContractWriter.SerializedNameAttribute)attribute).Name).FirstOrDefault());
            }

            yield return new TypeDescriptor(property.Name, property.PropertyType, ignoresNull);
        }

        // The walk goes up the base chain only while each base's namespace starts with the
        // constant. A base with no namespace stops the walk, and the null checks keep StartsWith
        // from being called on null.
        if (type.BaseType != null && type.BaseType.Namespace != null && type.BaseType.Namespace.StartsWith(StringResolver.Decode(344073444)))
        {
            foreach (TypeDescriptor inherited in EnumerateMembers(type.BaseType))
            {
                yield return inherited;
            }
        }
    }

    /// <summary>Determine if we should skip a member.</summary>
    /// <param name="member">The MemberInfo to process.</param>
    /// <returns>True if the member carries the contract marker attribute.</returns>
    private static bool ShouldSkip(MemberInfo member)
    {
        // A member carrying the marker is dropped from the generated contract, whatever its other
        // attributes.
        return member.GetCustomAttribute(typeof(ContractMarkerAttribute)) != null;
    }

    /// <summary>
    /// Builds the files for the enumerations.
    /// </summary>
    /// <param name="enums">The enumerations to process.</param>
    /// <returns>The generated enumeration files.</returns>
    private IEnumerable<ConfigEntry> BuildEnumFiles(IEnumerable<StaticTypeDescriptor> enums)
    {
        List<ConfigEntry> files = new List<ConfigEntry>();
        foreach (StaticTypeDescriptor descriptor in enums)
        {
            // A null prefix keeps every enum. Otherwise the target type name must start with the
            // prefix, ignoring case: prefix "ord" keeps OrderState and drops Status.
            if (GetNamePrefix() != null && !descriptor.GetTargetTypeName().StartsWith(GetNamePrefix(), StringComparison.InvariantCultureIgnoreCase))
            {
                continue;
            }

            StringBuilder builder = new StringBuilder();
            // The braces are passed as format arguments rather than written into the format
            // strings, where string.Format would require them doubled.
            builder.AppendLine(string.Format(StringResolver.Decode(344124354), descriptor.Name, '{'));
            foreach (IndexedName value in descriptor.lbg)
            {
                // One line per constant, holding its JSON-style name and integer value, in the
                // order ReadEnum collected them.
                builder.AppendLine(string.Format(StringResolver.Decode(344124408), TypeNames.ToJsonPropertyName(value.Name, false), value.Index));
            }

            builder.AppendLine(string.Format(StringResolver.Decode(344111850), '}'));
            // The entry is named after the descriptor and placed under a path derived from the
            // enum's namespace.
            files.Add(new ConfigEntry(descriptor.Name, builder.ToString(), TypeNames.GetNamespacePath(descriptor.GetTargetType())));
        }

        return files;
    }

    /// <summary>Builds the files for the classes.</summary>
    /// <param name="classes">The classes to process.</param>
    /// <returns>The generated class files.</returns>
    private ItemGroups BuildClassFiles(List<ClassDescriptor> classes)
    {
        List<ConfigEntry> files = new List<ConfigEntry>();
        List<ConfigEntry> secondary = new List<ConfigEntry>();
        // The same keyword is used in both the class headers and the wrapper headers below.
        string keyword = StringResolver.Decode(344124398);
        foreach (ClassDescriptor descriptor in classes)
        {
            // Enum descriptors are rendered by BuildEnumFiles instead.
            if (descriptor.GetTargetType().IsEnum)
            {
                continue;
            }

            // Same prefix filter as for enums: null keeps all, otherwise a case-insensitive
            // starts-with test on the target type name.
            if (GetNamePrefix() == null || descriptor.GetTargetTypeName().StartsWith(GetNamePrefix(), StringComparison.InvariantCultureIgnoreCase))
            {
                StringBuilder builder = new StringBuilder();
                // Reference lines are written only when enabled and the class has field specs.
                // They precede the class body and are followed by a blank line.
                if (GetIncludeReferences() && descriptor.Fields.Any())
                {
                    HashSet<string> seen = new HashSet<string>();
                    List<string> references = new List<string>();
                    foreach (FieldSpec field in descriptor.Fields)
                    {
                        string fieldName = field.Name;
                        // Field specs are deduplicated by name, so a type reached through several
                        // members, or twice through a renamed member, gives one line.
                        if (seen.Contains(fieldName))
                        {
                            continue;
                        }

                        seen.Add(fieldName);
                        // A class that refers to itself gets no reference line.
                        if (!(descriptor.GetTargetType() == field.emd().GetTargetType()))
                        {
                            if (GetIncludeFields() || !descriptor.Name.Equals(field))
                            {
                                // The path is the referenced type's location relative to this
                                // class, joined by a constant separator to the JSON-style field
                                // name.
                                string path = TypeNames.GetNamespaceRelativePath(descriptor.GetTargetType(), field.emd().GetTargetType(), GetOptions()) + StringResolver.Decode(344105391) + TypeNames.ToJsonPropertyName(fieldName, false);
                                // If the substitutor already knows this path as a key, a constant
                                // prefix is prepended before replacements are applied.
                                if (GetOptions().ContainsAnyKey(path))
                                {
                                    path = StringResolver.Decode(344124175) + path;
                                }

                                references.Add(string.Format(StringResolver.Decode(344123934), new object[]
                                {
                                    '{',
                                    fieldName,
                                    '}',
                                    GetOptions().ApplyReplacements(path)
                                }));
                            }
                        }
                    }

                    // Sorted with the default culture-aware string comparer, so the reference
                    // order does not depend on member order.
                    foreach (string reference in references.OrderBy((string reference) => reference))
                    {
                        builder.AppendLine(reference);
                    }

                    builder.AppendLine();
                }

                {
                    // The possibly prefixed name goes only into the first header and the schema
                    // block. The entry itself stays named by descriptor.Name.
                    string className = (GetUsePrefix() ? prefixText : string.Empty) + descriptor.Name;
                    builder.AppendLine(string.Format(StringResolver.Decode(344123937), keyword, className, '{'));
                    foreach (TypeDescriptor property in descriptor.Properties)
                    {
                        // A member with a format gets a three-line block before its declaration. A
                        // null format falls back to a constant text.
                        if (property.HasFormat())
                        {
                            builder.AppendLine(StringResolver.Decode(344125337));
                            builder.AppendLine(StringResolver.Decode(344123992) + (property.GetFormat() ?? StringResolver.Decode(344124017)));
                            builder.AppendLine(StringResolver.Decode(344125350));
                        }

                        // Each declaration joins the JSON-style name and the formatted CLR type,
                        // plus an optional-marker suffix when the member is optional.
                        builder.AppendLine(StringResolver.Decode(344124050) + TypeNames.ToJsonPropertyName(property.Name, true) + StringResolver.Decode(344080250) + TypeNames.FormatType(property.ClrType) + (property.IsOptional() ? StringResolver.Decode(344124058) : string.Empty) + StringResolver.Decode(344065291));
                    }

                    builder.AppendLine(string.Format(StringResolver.Decode(344111850), '}'));
                    builder.AppendLine();
                    // The second block lists the same properties again in the same sorted order,
                    // this time with schema type names.
                    builder.AppendLine(string.Format(StringResolver.Decode(344124047), descriptor.Name, StringResolver.Decode(344124073), '{'));
                    builder.AppendLine(string.Format(StringResolver.Decode(344124127), className, '{'));
                    builder.AppendLine(string.Format(StringResolver.Decode(344121493), '{'));
                    foreach (TypeDescriptor property in descriptor.Properties)
                    {
                        // Each line pairs the JSON-style name with the schema type name of the
                        // member's CLR type.
                        builder.AppendLine(StringResolver.Decode(344122443) + TypeNames.ToJsonPropertyName(property.Name, true) + StringResolver.Decode(344080250) + TypeNames.GetSchemaTypeName(property.ClrType) + StringResolver.Decode(344106979));
                    }

                    builder.AppendLine(string.Format(StringResolver.Decode(344125294), '}'));
                    builder.AppendLine(string.Format(StringResolver.Decode(344121832), '}'));
                    builder.AppendLine(string.Format(StringResolver.Decode(344111850), '}'));
                    // One main entry per qualifying class, placed under a path derived from its
                    // namespace.
                    files.Add(new ConfigEntry(descriptor.Name, builder.ToString(), TypeNames.GetNamespacePath(descriptor.GetTargetType())));
                }
            }
        }

        // A second pass over the same filtered classes. Each qualifying class gets a wrapper entry
        // with the same name and path as its main entry.
        if (GetIncludeFields())
        {
            foreach (ClassDescriptor descriptor in classes)
            {
                if (!descriptor.GetTargetType().IsEnum)
                {
                    if (GetNamePrefix() == null || descriptor.GetTargetTypeName().StartsWith(GetNamePrefix(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        // For class Foo, the wrapper name is the constant prefix followed by Foo.
                        string wrapperName = PrefixName(descriptor.Name);
                        StringBuilder wrapper = new StringBuilder();
                        // The wrapper header carries the prefixed name, the configured property
                        // template and the JSON-style form of the prefixed name.
                        wrapper.AppendLine(string.Format(StringResolver.Decode(344124154), new object[]
                        {
                            '{',
                            wrapperName,
                            '}',
                            GetPropertyTemplate(),
                            TypeNames.ToJsonPropertyName(wrapperName, false)
                        }));
                        wrapper.AppendLine();
                        // The wrapper declaration names both the original class and its prefixed
                        // wrapper.
                        wrapper.AppendLine(string.Format(StringResolver.Decode(344123655), new object[]
                        {
                            keyword,
                            descriptor.Name,
                            wrapperName,
                            '{'
                        }));
                        wrapper.AppendLine();
                        wrapper.AppendLine(string.Format(StringResolver.Decode(344123690), '{'));
                        wrapper.AppendLine(StringResolver.Decode(344123713));
                        wrapper.AppendLine(string.Format(StringResolver.Decode(344121832), '}'));
                        wrapper.AppendLine(string.Format(StringResolver.Decode(344111850), '}'));
                        files.Add(new ConfigEntry(descriptor.Name, wrapper.ToString(), TypeNames.GetNamespacePath(descriptor.GetTargetType())));
                    }
                }
            }
        }

        return new ItemGroups(files, secondary);
    }

    /// <summary>Adds the wrapper prefix to a name.</summary>
    /// <param name="name">The string to process.</param>
    /// <returns>A string.</returns>
    private string PrefixName(string name)
    {
        // The prefix is a fixed constant, so the same class name always yields the same wrapper
        // name.
        string prefix = StringResolver.Decode(344127284);
        return prefix + name;
    }
}
