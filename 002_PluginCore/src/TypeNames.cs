/*
 * Helpers that turn reflected types and namespaces into names and paths. They unwrap arrays and
 * generic wrappers, map type names onto a fixed set of aliases, and convert names to JSON property
 * casing through a shared Newtonsoft camel-case resolver. GetNamespaceRelativePath splits two
 * namespaces into linked NamespaceSegment chains and marks their common prefix. It then emits
 * up-step strings and the remaining target segments, with the last separator trimmed.
 */
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Text;


internal static partial class TypeNames
{

    private static readonly CamelCasePropertyNamesContractResolver _camelCaseResolver = new CamelCasePropertyNamesContractResolver();

    /// <summary>
    /// Returns the name of the underlying type of a wrapped or nullable type.
    /// </summary>
    public static string GetBaseName(Type x)
    {
        // The wrapper check runs first and unwraps only one level, so for int[][] the alias lookup
        // sees the name of int[], not int.
        if (IsWrapperType(x))
            return ToPrimitiveAlias(GetWrappedArgument(x).Name) ?? string.Empty;

        var unit = Nullable.GetUnderlyingType(x);
        if (unit != null)
            return ToPrimitiveAlias(unit.Name) ?? string.Empty;

        return ToPrimitiveAlias(x.Name);
    }

    /// <summary>
    /// Returns true if the input is Nullable.
    /// </summary>
    public static bool IsNullableValue(Type x)
    {
        var type = x;
        return Nullable.GetUnderlyingType(type) != null;
    }

    /// <summary>
    /// Returns true if given type wraps an element type.
    /// </summary>
    public static bool IsWrapperType(Type x)
    {
        return GetWrappedArgument(x) != null;
    }

    public static bool HasGenericArguments(Type x)
    {
        return GetGenericArgumentsOrNull(x) != null;
    }

    public static bool IsSimpleValueType(Type x)
    {
        var type = x;
        // A type whose lowercased full name contains the decoded marker is reported as not simple,
        // even if it is a value type. Every other type falls back to Type.IsValueType.
        if (type.FullName.ToLower().Contains(StringResolver.Decode(344124522)))
            return false;

        return x.IsValueType;
    }

    /// <summary>
    /// Returns inner type of given array or wrapper type.
    /// </summary>
    /// <remarks>Returns null if the type wraps no element type.</remarks>
    public static Type GetWrappedArgument(Type x)
    {
        // Arrays are tested before any name, so every array returns its element type.
        if (x.IsArray)
            return x.GetElementType();
        Type result = null;
        // The four prefix tests are case-insensitive and independent. Each needs a generic type
        // and takes only its first argument, so a non-generic type with a matching name still
        // yields null.
        if (x.Name.StartsWith(StringResolver.Decode(344075006), StringComparison.CurrentCultureIgnoreCase))
        {
            if (x.IsGenericType)
                result = x.GetGenericArguments()[0];
        }
        if (x.Name.StartsWith(StringResolver.Decode(344122654), StringComparison.CurrentCultureIgnoreCase) && x.IsGenericType)
            result = x.GetGenericArguments()[0];
        if (x.Name.StartsWith(StringResolver.Decode(344124564), StringComparison.CurrentCultureIgnoreCase) && x.IsGenericType)
            result = x.GetGenericArguments()[0];
        if (x.Name.StartsWith(StringResolver.Decode(344124544), StringComparison.CurrentCultureIgnoreCase) && x.IsGenericType)
            result = x.GetGenericArguments()[0];

        return result;
    }

    public static Type[] GetGenericArgumentsOrNull(Type x)
    {
        var type = x;
        if (type.IsGenericType)
        {
            var types = x.GetGenericArguments();
            return types;
        }
        else
            return null;
    }

    /// <summary>
    /// Returns the primitive alias for a given type name, or the name itself when there is none.
    /// </summary>
    public static string ToPrimitiveAlias(string s)
    {
        // Lowercasing is used only for comparison. Groups are tested in order and the first match
        // returns its alias; several groups share one alias. With no match the input comes back in
        // its original case, and a null input throws on ToLower.
        var x = s.ToLower();

        if (x == StringResolver.Decode(344093184) || x == StringResolver.Decode(344103102) || x == StringResolver.Decode(344103082)
            || x == StringResolver.Decode(344103125) || x == StringResolver.Decode(344103113))
            return StringResolver.Decode(344093184);

        if (x == StringResolver.Decode(344103166) || x == StringResolver.Decode(344097415) || x == StringResolver.Decode(344123155)
            || x == StringResolver.Decode(344123167) || x == StringResolver.Decode(344123187))
            return StringResolver.Decode(344093184);

        if (x == StringResolver.Decode(344123198) || x == StringResolver.Decode(344123226) || x == StringResolver.Decode(344123213)
            || x == StringResolver.Decode(344123239))
            return StringResolver.Decode(344075153);

        if (x == StringResolver.Decode(344123280) || x == StringResolver.Decode(344123268))
            return StringResolver.Decode(344123268);

        if (x == StringResolver.Decode(344123319) || x == StringResolver.Decode(344123306) || x == StringResolver.Decode(344124599))
            return StringResolver.Decode(344124599);

        if (x == StringResolver.Decode(344123351) || x == StringResolver.Decode(344123332) || x == StringResolver.Decode(344124577)
            || x == StringResolver.Decode(344123376))
            return StringResolver.Decode(344093184);

        if (x == StringResolver.Decode(344123390) || x == StringResolver.Decode(344123371))
            return StringResolver.Decode(344093184);

        if (x == StringResolver.Decode(344122406))
            return StringResolver.Decode(344124637);

        if (x == StringResolver.Decode(344066496) || x == StringResolver.Decode(344122911))
            return StringResolver.Decode(344123268);

        if (x == StringResolver.Decode(344110747) || x == StringResolver.Decode(344124588))
            return StringResolver.Decode(344124505);

        return s;
    }

    public static bool IsPrimitiveKeyword(string t)
    {
        // Four of the seven accepted values are the same decoded entries that ToPrimitiveAlias
        // returns, so its output for those groups passes this test.
        var type = t.ToLower();
        return type == StringResolver.Decode(344093184)
            || type == StringResolver.Decode(344103089)
            || type == StringResolver.Decode(344123268)
            || type == StringResolver.Decode(344124599)
            || type == StringResolver.Decode(344124505)
            || type == StringResolver.Decode(344124657)
            || type == StringResolver.Decode(344124645);
    }

    /// <summary>
    /// Converts a name to its JSON property form. Names with an upper-case prefix before an underscore are kept.
    /// </summary>
    public static string ToJsonPropertyName(string s, bool lowerFirst)
    {
        // If there is no underscore, or it sits at index 0, the prefix test is skipped. Otherwise
        // every character before the first underscore must be upper case. "ABC_Value" is kept, or
        // becomes "aBC_Value" with lowerFirst. "A1_B" goes to the resolver, because a digit is not
        // upper case.
        var underscore = s.IndexOf('_');
        if (underscore > 0)
        {
            var allUpper = true;
            for (var i = 0; i < underscore; i++)
            {
                allUpper &= char.IsUpper(s[i]);
            }
            if (allUpper)
            {
                if (lowerFirst)
                    s = s.Substring(0, 1).ToLower() + s.Substring(1);
                return s;
            }
        }
        // The resolver camel-cases the name, so "FooBar" becomes "fooBar"; lowerFirst has no
        // effect on this path.
        return _camelCaseResolver.GetResolvedPropertyName(s);
    }

    public static string CapitalizeFirst(string s)
    {
        // Null and empty input come back unchanged; "abc" becomes "Abc" and the rest keeps its
        // case.
        if (string.IsNullOrEmpty(s))
            return s;
        return s.Substring(0, 1).ToUpper() + s.Substring(1);
    }

    /// <summary>
    /// Builds the path from the namespace of the source type to the namespace of the target type.
    /// </summary>
    public static string GetNamespaceRelativePath(Type source, Type target, TextSubstitutor substitutor)
    {
        // A type in the global namespace makes this throw instead of producing a path.
        if (source.Namespace == null)
            throw new NullReferenceException();
        if (target.Namespace == null)
            throw new NullReferenceException();

        // Both namespaces are split on the same decoded separator. The loops link each segment to
        // its parent and next sibling; firstChild stays unset until matching.
        var sourceSegments = source.Namespace
            .Split(new[] { StringResolver.Decode(344090239) }, StringSplitOptions.None)
            .Select(name => new NamespaceSegment(name))
            .ToArray();
        for (var i = 1; i < sourceSegments.Length; i++)
        {
            sourceSegments[i].SetParent(sourceSegments[i - 1]);
            sourceSegments[i - 1].SetNextSibling(sourceSegments[i]);
        }

        var targetSegments = target.Namespace
            .Split(new[] { StringResolver.Decode(344090239) }, StringSplitOptions.None)
            .Select(name => new NamespaceSegment(name))
            .ToArray();
        for (var i = 1; i < targetSegments.Length; i++)
        {
            targetSegments[i].SetParent(targetSegments[i - 1]);
            targetSegments[i - 1].SetNextSibling(targetSegments[i]);
        }

        var count = Math.Min(sourceSegments.Length, targetSegments.Length);
        // Matching stops at the first differing name, so only a contiguous common prefix is
        // marked. Each matched source segment gets firstChild set to the target segment after its
        // counterpart.
        for (var i = 0; i < count; i++)
        {
            if (!sourceSegments[i].MatchSegment(targetSegments[i]))
                break;
        }

        var last = sourceSegments.Last();
        var builder = new StringBuilder();
        // If the deepest source segment matched, the target either equals the source (one
        // separator is emitted) or lies beneath it. In the second case the prefix string is
        // followed by the target segments reached from last's firstChild. For example, source A.B
        // with target A.B.C.D gives the prefix, then "c" and "d", each followed by a separator,
        // with the last separator trimmed.
        if (last.IsMatched() && targetSegments.Length == sourceSegments.Length)
        {
            builder.Append(StringResolver.Decode(344090239));
        }
        else if (last.IsMatched() && targetSegments.Length > sourceSegments.Length)
        {
            builder.Append(StringResolver.Decode(344122863));
            for (var segment = last.GetFirstChild(); segment != null; segment = segment.GetNextSibling())
            {
                builder.Append(ToJsonPropertyName(segment.Name, false) + StringResolver.Decode(344105391));
            }
        }
        else
        {
            // Otherwise the walk goes from the deepest source segment upward, adding one up-step
            // for each unmatched segment. Index 0 always reaches the else branch, so the walk ends
            // there even with no common prefix.
            for (var i = sourceSegments.Length - 1; i >= 0; i--)
            {
                if (i > 0 && !sourceSegments[i].IsMatched())
                {
                    builder.Append(StringResolver.Decode(344124175));
                }
                else
                {
                    // BuildPath here gives this segment's name followed by its firstChild chain,
                    // or by its own next siblings if firstChild is null. If StartsWithAnyKey is
                    // false for that path, the remaining target segments are appended directly.
                    // Otherwise, or if nothing matched, one more up-step is added and the whole
                    // target is written. For example, source A.B.C with target A.B: C adds an
                    // up-step and B has no firstChild, so the result is a single up-step.
                    if (sourceSegments[i].IsMatched() && !substitutor.StartsWithAnyKey(sourceSegments[i].BuildPath(null)))
                    {
                        for (var segment = sourceSegments[i].GetFirstChild(); segment != null; segment = segment.GetNextSibling())
                        {
                            builder.Append(ToJsonPropertyName(segment.Name, false) + StringResolver.Decode(344105391));
                        }
                        break;
                    }
                    builder.Append(StringResolver.Decode(344124175));
                    foreach (var segment in targetSegments)
                    {
                        builder.Append(ToJsonPropertyName(segment.Name, false) + StringResolver.Decode(344105391));
                    }
                    break;
                }
            }
        }
        return TrimTrailingSeparator(builder.ToString());
    }

    /// <summary>
    /// Builds the path for the namespace of the given type.
    /// </summary>
    public static string GetNamespacePath(Type x)
    {
        if (x.Namespace == null)
            throw new NullReferenceException();

        // Separators go only between names, so the final trim changes the result only if the last
        // converted name ends with a trimmed string.
        var segments = x.Namespace
            .Split(new[] { StringResolver.Decode(344090239) }, StringSplitOptions.None)
            .Select(name => new NamespaceSegment(name))
            .ToArray();
        var builder = new StringBuilder();
        for (var i = 0; i < segments.Length; i++)
        {
            builder.Append(ToJsonPropertyName(segments[i].Name, false));
            if (i < segments.Length - 1)
                builder.Append(StringResolver.Decode(344105391));
        }
        return TrimTrailingSeparator(builder.ToString());
    }

    private static string TrimTrailingSeparator(string s)
    {
        var result = s;
        // Exactly one trailing character is removed when the string ends with either decoded
        // suffix, even if more trail.
        if (result.EndsWith(StringResolver.Decode(344105391)) || result.EndsWith(StringResolver.Decode(344073795)))
            result = result.Substring(0, result.Length - 1);
        return result;
    }

    /// <summary>
    /// Returns true if a given type is numeric.
    /// </summary>
    private static bool IsNumericType(Type x)
    {
        // Type.GetTypeCode reports an enum by its underlying integer code, so enums count as
        // numeric. Boolean, Char and Nullable<T> (TypeCode.Object) do not.
        switch (Type.GetTypeCode(x))
        {
            case TypeCode.Byte:
            case TypeCode.SByte:
            case TypeCode.UInt16:
            case TypeCode.UInt32:
            case TypeCode.UInt64:
            case TypeCode.Int16:
            case TypeCode.Int32:
            case TypeCode.Int64:
            case TypeCode.Decimal:
            case TypeCode.Double:
            case TypeCode.Single:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// One namespace part. parent and nextSibling follow its own chain, while firstChild is set
    /// only by MatchSegment and points into the other chain.
    /// </summary>
    private sealed class NamespaceSegment
    {
        private readonly string name;
        private NamespaceSegment parent;
        private NamespaceSegment nextSibling;
        private bool matched;
        private NamespaceSegment firstChild;

        public NamespaceSegment(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public NamespaceSegment GetParent()
        {
            return parent;
        }

        public void SetParent(NamespaceSegment segment)
        {
            parent = segment;
        }

        public NamespaceSegment GetNextSibling()
        {
            return nextSibling;
        }

        public void SetNextSibling(NamespaceSegment segment)
        {
            nextSibling = segment;
        }

        public bool IsMatched()
        {
            return matched;
        }

        public void SetMatched(bool value)
        {
            matched = value;
        }

        public NamespaceSegment GetFirstChild()
        {
            return firstChild;
        }

        public void SetFirstChild(NamespaceSegment segment)
        {
            firstChild = segment;
        }

        /// <summary>
        /// Names compare case-sensitively. A mismatch changes nothing, while a match marks the
        /// segment and records the other chain's next segment, which is null at that chain's end.
        /// </summary>
        public bool MatchSegment(NamespaceSegment other)
        {
            if (!Name.Equals(other.Name, StringComparison.InvariantCulture))
                return false;

            SetFirstChild(other.GetNextSibling());
            SetMatched(true);
            return true;
        }

        /// <summary>
        /// Appends the name in JSON form, then recurses into firstChild if it is set, else into
        /// nextSibling, all into one builder. A matched segment therefore continues along the other
        /// chain.
        /// </summary>
        public string BuildPath(StringBuilder builder)
        {
            if (builder == null)
                builder = new StringBuilder();

            builder.Append(ToJsonPropertyName(Name, false));
            if (GetFirstChild() != null)
            {
                builder.Append(StringResolver.Decode(344105391));
                GetFirstChild().BuildPath(builder);
            }
            else if (GetNextSibling() != null)
            {
                builder.Append(StringResolver.Decode(344105391));
                GetNextSibling().BuildPath(builder);
            }
            return builder.ToString();
        }
    }
}
