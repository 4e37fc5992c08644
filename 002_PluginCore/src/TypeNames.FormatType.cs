using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Text;


internal static partial class TypeNames
{
    /// <summary>
    /// Formats the type held by the given node.
    /// </summary>
    public static string FormatTypeReference(SettingsNode x)
    {
        return FormatType(x.parent);
    }

    /// <summary>
    /// Formats a type descriptor, including wrapped and dictionary forms.
    /// </summary>
    public static string FormatTypeInfo(TypeDescriptor2 x)
    {
        // A descriptor with an element type is formatted from that element. For the generic case,
        // the key/value form replaces any wrapped suffix added above.
        if (x.ElementType != null)
        {
            var result = FormatType(x.ElementType);
            if (x.isWrapped)
                result += StringResolver.Decode(344122636);
            if (x.isGeneric)
            {
                // Assumes exactly two type arguments, key first and value second.
                var k = x.GetTypeArguments()[0];
                var v = x.GetTypeArguments()[1];
                var keyMethod = FormatType(k);
                var valueMethod = FormatType(v);
                result = StringResolver.Decode(344124449) + keyMethod + StringResolver.Decode(344124499) + valueMethod + StringResolver.Decode(344109786);
            }
            return result;
        }

        if (x.isWrapped)
            return ToPrimitiveAlias(x.GetDisplayText()) + StringResolver.Decode(344122636);

        return ToPrimitiveAlias(x.GetDisplayText());
    }

    /// <summary>
    /// Gets the formatted name of the given type.
    /// </summary>
    /// <remarks>Handles dictionaries, wrapped collections, nullable value types, generic types and nested schema types.</remarks>
    public static string FormatType(Type x)
    {
        // Dictionary types are checked before wrappers, so a dictionary is never formatted as a
        // wrapped element type.
        if (ContractWriter.IsDictionaryType(x))
        {
            var k = x.GetGenericArguments()[0];
            var v = x.GetGenericArguments()[1];
            var keyMethod = FormatType(k);
            var valueMethod = FormatType(v);

            var result = StringResolver.Decode(344124449) + keyMethod + StringResolver.Decode(344124499) + valueMethod + StringResolver.Decode(344109786);
            return result;
        }
        else
        {
            Type unitType;
            string result;

            if (IsWrapperType(x))
            {
                unitType = GetWrappedArgument(x);

                // A wrapper of byte has its own fixed name and skips the element formatting below.
                if (unitType == typeof(byte))
                    return StringResolver.Decode(344124505);

                result = ToPrimitiveAlias(unitType.Name);

                var type = Nullable.GetUnderlyingType(unitType);
                if (type != null)
                    result = StringResolver.Decode(344124487) + ToPrimitiveAlias(type.Name) + StringResolver.Decode(344124495);
                else
                {
                    // For wrapped types the schema check runs after the generic check, so it
                    // overrides the generic form when both apply.
                    if (HasGenericArguments(unitType))
                        result = GenericTypeString(unitType);
                    if (IsSchemaType(unitType))
                        result = SchemaTypeString(unitType);
                }

                result += StringResolver.Decode(344122636);

                return result;
            }

            // Nullable value types get a decoded suffix after their alias.
            var unit = Nullable.GetUnderlyingType(x);
            if (unit != null)
            {
                return ToPrimitiveAlias(unit.Name) + StringResolver.Decode(344124536);
            }

            if (HasGenericArguments(x))
            {
                return GenericTypeString(x);
            }

            // This reads FullName directly, which is null for open generic parameters.
            // IsSchemaType guards that case; this line does not.
            if (x.FullName.Contains(StringResolver.Decode(344105407)))
            {
                return SchemaTypeString(x);
            }

            return ToPrimitiveAlias(x.Name);
        }
    }

    private static string GenericTypeString(Type x)
    {
        var arguments = GetGenericArgumentsOrNull(x);
        var name = CapitalizeFirst(ToPrimitiveAlias(x.Name));
        // Cuts the name at the first match of the decoded marker. If the marker is missing,
        // IndexOf returns -1 and Substring throws.
        var index = name.IndexOf(StringResolver.Decode(344100779), StringComparison.InvariantCultureIgnoreCase);
        var prefix = name.Substring(0, index);
        // Appends each generic argument, capitalized, with no separator. Wrapped arguments get a
        // decoded prefix, and nested generic arguments recurse.
        return prefix + string.Join(string.Empty, arguments.Select(argument =>
        {
            if (IsWrapperType(argument))
            {
                var inner = GetWrappedArgument(argument);
                if (HasGenericArguments(inner))
                    return StringResolver.Decode(344075006) + GenericTypeString(inner);
                return StringResolver.Decode(344075006) + CapitalizeFirst(ToPrimitiveAlias(inner.Name));
            }
            if (HasGenericArguments(argument))
                return GenericTypeString(argument);
            return CapitalizeFirst(ToPrimitiveAlias(argument.Name));
        }));
    }

    private static bool IsSchemaType(Type x)
    {
        if (x.FullName == null)
            return false;
        return x.FullName.Contains(StringResolver.Decode(344105407));
    }

    private static string SchemaTypeString(Type x)
    {
        // Finds the start of the enclosing part of the full name. When the marker appears more
        // than once, the first occurrence is used as that start instead.
        var lastIndex = x.FullName.LastIndexOf(StringResolver.Decode(344090239), StringComparison.InvariantCultureIgnoreCase);
        var lastDot = x.FullName.IndexOf(StringResolver.Decode(344105407), StringComparison.InvariantCultureIgnoreCase);

        var lastBar = x.FullName.LastIndexOf(StringResolver.Decode(344105407), StringComparison.InvariantCultureIgnoreCase);
        if (lastDot < lastBar)
            lastIndex = lastDot;

        // Joins the text between that start and the last marker with the type's own name. This
        // makes nested schema types unique by their parent name.
        var parentName = x.FullName.Substring(lastIndex + 1, lastBar - lastIndex - 1) + x.Name;
        return ToPrimitiveAlias(parentName);
    }

    /// <summary>
    /// Returns the schema type name for the given type.
    /// </summary>
    public static string GetSchemaTypeName(Type x)
    {
        // Value types are checked first: enums, then the numeric type codes, then bool. Everything
        // else falls through to the name checks.
        if (x.IsValueType)
        {
            if (x.IsEnum)
                return EnumSchemaTypeName(x);

            if (IsNumericType(x))
                return StringResolver.Decode(344084849);

            if (x == typeof(bool))
                return StringResolver.Decode(344075147);
        }

        if (x.Name.ToLowerInvariant() == StringResolver.Decode(344123268))
            return StringResolver.Decode(344124213);

        return StringResolver.Decode(344112424);
    }

    private static string EnumSchemaTypeName(Type x)
    {
        // An enum that defines the value zero maps to the plain numeric schema name. Any other
        // enum gets a schema name built around its formatted type name.
        if (x.IsEnumDefined(0))
            return StringResolver.Decode(344084849);

        return StringResolver.Decode(344124220) + FormatType(x) + StringResolver.Decode(344124200);
    }
}
