/*
 * Turns .NET Type objects and type names into the name strings used for TypeScript output, and
 * builds relative namespace prefixes between two types. ConvertType is the central recursive
 * converter: it handles dictionary-like types, arrays and list or dictionary wrappers, nullables
 * and generics, and falls back to MapToTypeScriptName, which swaps a lower-cased name for a
 * StringTable entry when it matches one of several key groups. BuildRelativeNamespace splits both
 * namespaces into linked NamespaceSegment chains, marks the shared leading segments, and writes a
 * prefix from where the chains part. Name casing goes through ToCamelCaseName and one shared
 * Newtonsoft camel-case resolver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Serialization;

internal static class TypeScriptNameHelper
{
	/// <summary>
	/// One resolver instance is reused by ToCamelCaseName for every name that is not in the
	/// upper-case-prefix-then-underscore form.
	/// </summary>
	private static readonly CamelCasePropertyNamesContractResolver CamelCaseResolver = new CamelCasePropertyNamesContractResolver();

	public static string ConvertTypeHolder(ConverterInfo info)
	{
		return ConvertType(info.gmc);
	}

	/// <summary>
	/// With ckt set, the name comes from ConvertType plus "[]" when ckn is true, but when cko is
	/// true the whole result is replaced by a Dictionary&lt;K,V&gt; name from the first two entries
	/// of ckw(), dropping that "[]". Without ckt, the string from ckx() is mapped instead.
	/// </summary>
	public static string ConvertTypeDescriptor(TypeDescriptor2 descriptor)
	{
		if (descriptor.ckt != null)
		{
			string text = ConvertType(descriptor.ckt);
			if (descriptor.ckn)
			{
				text += "[]";
			}
			if (descriptor.cko)
			{
				Type type = descriptor.ckw()[0];
				Type type2 = descriptor.ckw()[1];
				string newValue = ConvertType(type);
				string newValue2 = ConvertType(type2);
				text = "Dictionary<" + newValue + "," + newValue2 + ">";
			}
			return text;
		}
		if (descriptor.ckn)
		{
			return MapToTypeScriptName(descriptor.ckx()) + "[]";
		}
		return MapToTypeScriptName(descriptor.ckx());
	}

	/// <summary>
	/// The checks run in order and the first match wins, so List&lt;int&gt; is handled as a wrapped
	/// type and never reaches the generic branch. For int?, the underlying Int32 is mapped and "?"
	/// is appended.
	/// </summary>
	public static string ConvertType(Type type)
	{
		if (Describer.lcl(type))
		{
			// Indexing [1] needs at least two generic arguments whenever Describer.lcl accepts the
			// type.
			Type keyType = type.GetGenericArguments()[0];
			Type valueType = type.GetGenericArguments()[1];
			string keyName = ConvertType(keyType);
			string valueName = ConvertType(valueType);
			return "Dictionary<" + keyName + "," + valueName + ">";
		}
		if (IsWrappedType(type))
		{
			Type type3 = GetWrappedElementType(type);
			// Byte arrays and byte lists return "byte[]" before any name mapping.
			if (type3 == typeof(byte))
			{
				return "byte[]";
			}
			string text4 = MapToTypeScriptName(type3.Name);
			// A nullable element gives "Nullable<X>[]", and the generic checks are skipped for it.
			Type type4 = Nullable.GetUnderlyingType(type3);
			if (type4 != null)
			{
				text4 = "Nullable<" + MapToTypeScriptName(type4.Name) + ">";
			}
			else
			{
				if (IsGenericType(type3))
				{
					text4 = BuildGenericName(type3);
				}
				// A constructed generic element has a backtick in its FullName, so for it this
				// result replaces the one from BuildGenericName.
				if (HasGenericMarker(type3))
				{
					text4 = BuildNestedGenericName(type3);
				}
			}
			return text4 + "[]";
		}
		Type type5 = Nullable.GetUnderlyingType(type);
		if (type5 != null)
		{
			return MapToTypeScriptName(type5.Name) + "?";
		}
		if (IsGenericType(type))
		{
			return BuildGenericName(type);
		}
		// Reached by non-generic types whose full name still holds a backtick, such as a type
		// nested inside a generic type.
		if (type.FullName.Contains("`"))
		{
			return BuildNestedGenericName(type);
		}
		return MapToTypeScriptName(type.Name);
	}

	/// <summary>
	/// Cuts the arity suffix from the capitalized, mapped name and appends each argument name with
	/// no separator, e.g. "Foo`1" with argument Bar gives "FooBar". A wrapped argument such as
	/// List&lt;Item&gt; adds "DictionaryItem". All callers check IsGenericType first, so array is
	/// never null here.
	/// </summary>
	private static string BuildGenericName(Type type)
	{
		Type[] array = GetGenericArgumentsOrNull(type);
		string text = CapitalizeFirst(MapToTypeScriptName(type.Name));
		// The mapped name must still contain the arity backtick, e.g. "Foo`1" is cut at index 3 to
		// "Foo".
		int num = text.IndexOf("`", StringComparison.InvariantCultureIgnoreCase);
		string text2 = text.Substring(0, num);
		string separator = string.Empty;
		return text2 + string.Join(separator, array.Select(delegate(Type argument)
		{
			if (IsWrappedType(argument))
			{
				Type elementType = GetWrappedElementType(argument);
				if (IsGenericType(elementType))
				{
					return "Dictionary" + BuildGenericName(elementType);
				}
				return "Dictionary" + CapitalizeFirst(MapToTypeScriptName(GetWrappedElementType(argument).Name));
			}
			if (IsGenericType(argument))
			{
				return BuildGenericName(argument);
			}
			return CapitalizeFirst(MapToTypeScriptName(argument.Name));
		}));
	}

	private static bool HasGenericMarker(Type type)
	{
		if (type.FullName == null)
		{
			return false;
		}
		return type.FullName.Contains("`");
	}

	/// <summary>
	/// Takes the text between the last "." and the backtick and prefixes it to the type's Name. For
	/// "Ns.Outer`1+Inner" with Name "Inner": dot at 2, backtick at 8, Substring(3, 5) is "Outer",
	/// giving "OuterInner".
	/// </summary>
	private static string BuildNestedGenericName(Type type)
	{
		int num = type.FullName.LastIndexOf(".", StringComparison.InvariantCultureIgnoreCase);
		int num2 = type.FullName.IndexOf("`", StringComparison.InvariantCultureIgnoreCase);
		int num3 = type.FullName.LastIndexOf("`", StringComparison.InvariantCultureIgnoreCase);
		if (num2 < num3)
		{
			num = num2;
		}
		return MapToTypeScriptName(type.FullName.Substring(num + 1, num3 - num - 1) + type.Name);
	}

	/// <summary>
	/// Gives only the mapped base name without "[]", "?" or generic parts; for a dictionary this is
	/// its key type.
	/// </summary>
	public static string GetSimpleName(Type type)
	{
		if (IsWrappedType(type))
		{
			return MapToTypeScriptName(GetWrappedElementType(type).Name) ?? string.Empty;
		}
		Type underlyingType = Nullable.GetUnderlyingType(type);
		if (underlyingType != null)
		{
			return MapToTypeScriptName(underlyingType.Name) ?? string.Empty;
		}
		return MapToTypeScriptName(type.Name);
	}

	public static bool IsNullableType(Type type)
	{
		return Nullable.GetUnderlyingType(type) != null;
	}

	public static bool IsWrappedType(Type type)
	{
		return GetWrappedElementType(type) != null;
	}

	public static bool IsGenericType(Type type)
	{
		return GetGenericArgumentsOrNull(type) != null;
	}

	/// <summary>
	/// Any value type counts unless its lower-cased full name contains "nullable", so int? gives
	/// false while enums and structs give true.
	/// </summary>
	public static bool IsPrimitiveValue(Type type)
	{
		if (type.FullName.ToLower().Contains("nullable"))
		{
			return false;
		}
		return type.IsValueType;
	}

	/// <summary>
	/// Arrays give their element type; generic types whose Name starts with Dictionary,
	/// IDictionary, List or IList give their first generic argument, which for dictionaries is the
	/// key type. Anything else gives null, which IsWrappedType relies on.
	/// </summary>
	public static Type GetWrappedElementType(Type type)
	{
		if (type.IsArray)
		{
			return type.GetElementType();
		}
		Type result = null;
		if (type.Name.StartsWith("Dictionary", StringComparison.CurrentCultureIgnoreCase) && type.IsGenericType)
		{
			result = type.GetGenericArguments()[0];
		}
		if (type.Name.StartsWith("IDictionary", StringComparison.CurrentCultureIgnoreCase) && type.IsGenericType)
		{
			result = type.GetGenericArguments()[0];
		}
		if (type.Name.StartsWith("List", StringComparison.CurrentCultureIgnoreCase) && type.IsGenericType)
		{
			result = type.GetGenericArguments()[0];
		}
		if (type.Name.StartsWith("IList", StringComparison.CurrentCultureIgnoreCase) && type.IsGenericType)
		{
			result = type.GetGenericArguments()[0];
		}
		return result;
	}

	public static Type[] GetGenericArgumentsOrNull(Type type)
	{
		if (!type.IsGenericType)
		{
			return null;
		}
		return type.GetGenericArguments();
	}

	/// <summary>
	/// Groups are tried in order and the first group holding an equal entry picks the returned
	/// StringTable entry; with no match the name comes back with its casing unchanged.
	/// </summary>
	public static string MapToTypeScriptName(string name)
	{
		string text = name.ToLower();
		if (MatchesAnyKey(text, -417520194, -417476864, -417476844, -417476757, -417476745, -417476800, -417475271, -417484627, -417484639, -417484659, -417484695, -417484678, -417481953, -417484722, -417484736, -417484715))
		{
			return StringTable.cxg(-417520194);
		}
		if (MatchesAnyKey(text, -417484672, -417484572, -417484557, -417484583))
		{
			return StringTable.cxg(-417498065);
		}
		if (MatchesAnyKey(text, -417484754, -417484742, -417505666, -417484383))
		{
			return StringTable.cxg(-417484742);
		}
		if (MatchesAnyKey(text, -417484791, -417484780, -417481975))
		{
			return StringTable.cxg(-417481975);
		}
		if (MatchesAnyKey(text, -417483880))
		{
			return StringTable.cxg(-417481885);
		}
		if (MatchesAnyKey(text, -417472219, -417481966))
		{
			return StringTable.cxg(-417481753);
		}
		return name;
	}

	public static bool IsReservedWord(string name)
	{
		string text = name.ToLower();
		// Uses the same lookup as MapToTypeScriptName but only reports whether any listed entry
		// equals the lower-cased name.
		return MatchesAnyKey(text, -417520194, -417476849, -417484742, -417481975, -417481753, -417481905, -417481893);
	}

	/// <summary>
	/// Plain string equality against each looked-up entry; an empty key list gives false.
	/// </summary>
	private static bool MatchesAnyKey(string text, params int[] keys)
	{
		foreach (int key in keys)
		{
			if (text == StringTable.cxg(key))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// When an underscore sits after index 0 and every character before it is upper case, the name
	/// is kept, e.g. "ABC_def" stays, or becomes "aBC_def" when lowerFirst is true. Any other name,
	/// including one starting with "_", goes to the resolver, so "MyName" becomes "myName" and
	/// lowerFirst has no effect.
	/// </summary>
	public static string ToCamelCaseName(string name, bool lowerFirst)
	{
		int num = name.IndexOf('_');
		if (num > 0)
		{
			bool flag = true;
			for (int i = 0; i < num; i++)
			{
				flag &= char.IsUpper(name[i]);
			}
			if (flag)
			{
				if (lowerFirst)
				{
					name = name.Substring(0, 1).ToLower() + name.Substring(1);
				}
				return name;
			}
		}
		return CamelCaseResolver.GetResolvedPropertyName(name);
	}

	public static string CapitalizeFirst(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		if (text.Length <= 0)
		{
			return text;
		}
		return text.Substring(0, 1).ToUpper() + text.Substring(1);
	}

	public static string BuildRelativeNamespace(Type type, Type referenceType, TagReplacer replacer)
	{
		// A type in the global namespace has a null Namespace, and both types throw in that case.
		if (type.Namespace == null)
		{
			throw new NullReferenceException();
		}
		if (referenceType.Namespace == null)
		{
			throw new NullReferenceException();
		}
		string[] arg = type.Namespace.Split(new string[]
		{
			"."
		}, StringSplitOptions.None);
		NamespaceSegment[] array = arg.Select((string segmentName) => new NamespaceSegment(segmentName)).ToArray();
		// Links each segment to its neighbours so GetNextSegment and BuildPath can walk the chain.
		for (int i = 1; i < array.Length; i++)
		{
			array[i].SetPreviousSegment(array[i - 1]);
			array[i - 1].SetNextSegment(array[i]);
		}
		string[] arg2 = referenceType.Namespace.Split(new string[]
		{
			"."
		}, StringSplitOptions.None);
		NamespaceSegment[] array2 = arg2.Select((string segmentName) => new NamespaceSegment(segmentName)).ToArray();
		for (int j = 1; j < array2.Length; j++)
		{
			array2[j].SetPreviousSegment(array2[j - 1]);
			array2[j - 1].SetNextSegment(array2[j]);
		}
		int num = Math.Min(array.Length, array2.Length);
		// Matching stops at the first differing position, so only a shared leading prefix is
		// marked, and each matched segment records the reference's following segment as its
		// remainder.
		for (int k = 0; k < num; k++)
		{
			if (!array[k].TryMatch(array2[k]))
			{
				break;
			}
		}
		NamespaceSegment lastSegment = array.Last();
		StringBuilder builder = new StringBuilder();
		// A matched last segment implies the reference is at least as long. Same namespaces give
		// "." which is trimmed to an empty string; type A.B against reference A.B.C gives
		// "Imported.c".
		if (lastSegment.IsMatchedSegment() && array2.Length == array.Length)
		{
			builder.Append(".");
		}
		else if (lastSegment.IsMatchedSegment() && array2.Length > array.Length)
		{
			builder.Append("Imported.");
			for (NamespaceSegment segment = lastSegment.GetRemainder(); segment != null; segment = segment.GetNextSegment())
			{
				builder.Append(ToCamelCaseName(segment.Name, false) + ".");
			}
		}
		else
		{
			// Walks back from the type's last segment, adding "_" for each unmatched one. For type
			// A.X.Y against reference A.B this adds "__", then at A appends "b.", and the trim
			// returns "__b".
			for (int l = array.Length - 1; l >= 0; l--)
			{
				if (l > 0 && !array[l].IsMatchedSegment())
				{
					builder.Append("_");
				}
				else if (array[l].IsMatchedSegment() && !replacer.StartsWithReplaceKey(array[l].BuildPath(null)))
				{
					NamespaceSegment remainder = array[l].GetRemainder();
					while (remainder != null)
					{
						builder.Append(ToCamelCaseName(remainder.Name, false) + ".");
						remainder = remainder.GetNextSegment();
					}
					break;
				}
				else
				{
					// This is reached for the first segment when it is unmatched, or when a
					// matched segment's path starts with a replace key. It writes the whole
					// reference namespace, and the walk then ends.
					builder.Append("_");
					NamespaceSegment[] array3 = array2;
					for (int m = 0; m < array3.Length; m++)
					{
						NamespaceSegment referenceSegment = array3[m];
						builder.Append(ToCamelCaseName(referenceSegment.Name, false) + ".");
					}
					break;
				}
			}
		}
		// Drops the one "." or "_" left after the last appended piece.
		return TrimTrailingSeparator(builder.ToString());
	}

	/// <summary>
	/// Joins camel-cased segments with ".", e.g. "My.App" gives "my.app"; no segment links are
	/// needed here.
	/// </summary>
	public static string ConvertNamespaceToPath(Type type)
	{
		if (type.Namespace == null)
		{
			throw new NullReferenceException();
		}
		string[] arg = type.Namespace.Split(new string[]
		{
			"."
		}, StringSplitOptions.None);
		NamespaceSegment[] array = arg.Select((string segmentName) => new NamespaceSegment(segmentName)).ToArray();
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < array.Length; i++)
		{
			stringBuilder.Append(ToCamelCaseName(array[i].Name, false));
			if (i < array.Length - 1)
			{
				stringBuilder.Append(".");
			}
		}
		return TrimTrailingSeparator(stringBuilder.ToString());
	}

	/// <summary>
	/// Removes at most one trailing character.
	/// </summary>
	private static string TrimTrailingSeparator(string value)
	{
		string text = value;
		if (text.EndsWith(".") || text.EndsWith("_"))
		{
			text = text.Substring(0, text.Length - 1);
		}
		return text;
	}

	/// <summary>
	/// Enums are checked before numbers because an enum's TypeCode is that of its underlying
	/// integer. The numeric range SByte to Decimal excludes Char, so char, DateTime and nullables
	/// fall through to "any".
	/// </summary>
	public static string GetTypeScriptType(Type type)
	{
		if (type.IsValueType)
		{
			if (type.IsEnum)
			{
				return GetEnumTypeScriptType(type);
			}
			if (IsNumericType(type))
			{
				return "number";
			}
			if (type == typeof(bool))
			{
				return "boolean";
			}
		}
		// Compared by Name only, so a type named "String" in any namespace also maps to "string".
		if (type.Name.ToLowerInvariant() == "string")
		{
			return "string";
		}
		return "any";
	}

	private static string GetEnumTypeScriptType(Type type)
	{
		// An enum that defines a member with value 0 maps to "string"; any other becomes
		// "enum_<name>_".
		if (type.IsEnumDefined(0))
		{
			return "string";
		}
		return "enum_" + ConvertType(type) + "_";
	}

	private static bool IsNumericType(Type type)
	{
		TypeCode typeCode = Type.GetTypeCode(type);
		return typeCode >= TypeCode.SByte && typeCode <= TypeCode.Decimal;
	}

	/// <summary>
	/// One node of a doubly linked namespace chain; matched and remainder are set only through
	/// TryMatch during BuildRelativeNamespace.
	/// </summary>
	private sealed class NamespaceSegment
	{
		private readonly string name;

		private NamespaceSegment previous;

		private NamespaceSegment next;

		private bool matched;

		private NamespaceSegment remainder;

		public string Name
		{
			get
			{
				return name;
			}
		}

		public NamespaceSegment(string name)
		{
			this.name = name;
		}

		public NamespaceSegment GetPreviousSegment()
		{
			return previous;
		}

		public void SetPreviousSegment(NamespaceSegment segment)
		{
			previous = segment;
		}

		public NamespaceSegment GetNextSegment()
		{
			return next;
		}

		public void SetNextSegment(NamespaceSegment segment)
		{
			next = segment;
		}

		public bool IsMatchedSegment()
		{
			return matched;
		}

		public void SetMatched(bool value)
		{
			matched = value;
		}

		public NamespaceSegment GetRemainder()
		{
			return remainder;
		}

		public void SetRemainder(NamespaceSegment segment)
		{
			remainder = segment;
		}

		/// <summary>
		/// The comparison is case-sensitive; on success this segment's remainder becomes the other
		/// chain's next segment.
		/// </summary>
		public bool TryMatch(NamespaceSegment other)
		{
			if (!Name.Equals(other.Name, StringComparison.InvariantCulture))
			{
				return false;
			}
			SetRemainder(other.GetNextSegment());
			SetMatched(true);
			return true;
		}

		/// <summary>
		/// Prefers the remainder over the next segment, so a matched segment's path continues into
		/// the reference chain, e.g. A matched against A.B gives "a.b".
		/// </summary>
		public string BuildPath(StringBuilder builder)
		{
			if (builder == null)
			{
				builder = new StringBuilder();
			}
			builder.Append(TypeScriptNameHelper.ToCamelCaseName(Name, false));
			if (GetRemainder() != null)
			{
				builder.Append(".");
				GetRemainder().BuildPath(builder);
			}
			else if (GetNextSegment() != null)
			{
				builder.Append(".");
				GetNextSegment().BuildPath(builder);
			}
			return builder.ToString();
		}
	}
}
