/*
 * Builds a contract description of a .NET type by reflection and hands it to a derived writer.
 * GenerateContract gathers the type's public constructor parameters and public instance methods.
 * It resolves each parameter and return type into a TypeDescriptor2 through ResolveTypeSpec and
 * CreateTypeSpec, then passes the sorted groups, nodes and collected namespaces to
 * WriteTypeDefinition. BuildTypeName and GetTypeName map several names onto a shared name through
 * a hashed switch and flatten generic, array and nested names. CollectTypes and CollectMethods
 * walk the type graph into a shared HashSet. Output goes through a StreamWriter or into an
 * in-memory zip, and Finish must run last to flush it or copy it out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

abstract partial class ContractWriter
{
	/// <summary>
	/// When false, CollectTypes stops at any type that is not a class, so a struct member type is
	/// dropped unless this is true.
	/// </summary>
	protected bool IsDataContract;

	/// <summary>
	/// Set only on the uncompressed constructor path and null when compressing, so derived writers
	/// have exactly one of Writer and Archive.
	/// </summary>
	protected StreamWriter Writer;

	/// <summary>
	/// Set only when compressing; its entries are written into MemoryBuffer, which Finish copies to
	/// the output stream.
	/// </summary>
	protected ZipArchive Archive;

	/// <summary>
	/// Always created, but only filled through Archive; on the uncompressed path it stays empty.
	/// </summary>
	protected MemoryStream MemoryBuffer;

	/// <summary>
	/// Kept only for Finish, which copies the finished archive into it.
	/// </summary>
	private Stream outputStream;

	/// <summary>
	/// When true, GetMembers throws for any member with a null description whose name falls in the
	/// reserved-name set.
	/// </summary>
	public bool ValidateMemberNames = true;

	/// <summary>
	/// Filled by CreateTypeSpec with each enum it meets; nothing here clears it, so it grows across
	/// GenerateContract calls on one writer.
	/// </summary>
	public HashSet<Type> EnumTypes = new HashSet<Type>();

	/// <summary>
	/// Overwritten by each GenerateContract call before WriteTypeDefinition runs.
	/// </summary>
	protected int ContractVersion = 1;

	/// <summary>
	/// For these types ResolveTypeSpec adds the declaring namespace to the namespace set; a listed
	/// type with no dot in its full name makes it throw.
	/// </summary>
	protected List<Type> KnownTypes = new List<Type>
	{
		typeof(Float2),
		typeof(Double2),
		typeof(FloatVector3),
		typeof(Vector3D),
		typeof(Vector4),
		typeof(Vector4D),
		typeof(AngleMath)
	};

	/// <summary>
	/// With compress, the zip is built in MemoryBuffer with leaveOpen set, so disposing the archive
	/// in Finish completes the zip without closing the buffer that must still be read; without
	/// compress, text goes straight to the stream.
	/// </summary>
	public ContractWriter(Stream stream, bool compress)
	{
		outputStream = stream;
		MemoryBuffer = new MemoryStream();
		if (compress)
		{
			Archive = new ZipArchive(MemoryBuffer, ZipArchiveMode.Create, leaveOpen: true);
		}
		else
		{
			Writer = new StreamWriter(stream);
		}
	}

	protected abstract void WriteTypeDefinition(string contractName, IEnumerable<ItemGroup> groups, List<SettingsNode> nodes, HashSet<string> namespaces);

	public abstract void WriteTypeSignature(Type type);

	public abstract void WriteTypeReference(Type type, Dictionary<string, string> nameMap);

	/// <summary>
	/// Default hook does nothing; CreateTypeSpec calls it only when a namespace set is passed, once
	/// for each enum and once for each non-sequence type.
	/// </summary>
	protected virtual void RegisterType(HashSet<string> namespaces, string typeName, Type type, bool isEnum)
	{
	}

	/// <summary>
	/// Only the first SerializedNameAttribute counts: the member is ignored when its Excluded is
	/// false. Members without the attribute are kept because FirstOrDefault over an empty bool
	/// sequence yields false.
	/// </summary>
	protected virtual bool IsIgnoredMember(MemberInfo member)
	{
		if (member.GetCustomAttributes(typeof(SerializedNameAttribute), inherit: true).Select((object attribute) => !((SerializedNameAttribute)attribute).Excluded).FirstOrDefault())
		{
			return true;
		}
		return false;
	}

	public void Prepare()
	{
	}

	/// <summary>
	/// Call once, after all writing: disposing the archive writes the zip's closing records into
	/// MemoryBuffer, which is then rewound and copied out. The StreamWriter is only flushed, not
	/// closed, so the caller still owns the output stream.
	/// </summary>
	public virtual void Finish()
	{
		if (Archive != null)
		{
			Archive.Dispose();
			MemoryBuffer.Seek(0L, SeekOrigin.Begin);
			MemoryBuffer.CopyTo(outputStream);
		}
		if (Writer != null)
		{
			Writer.Flush();
		}
	}

	/// <summary>
	/// Matches only List&lt;T&gt; itself; subclasses of List&lt;T&gt;, interfaces such as
	/// IList&lt;T&gt;, and null all return false.
	/// </summary>
	internal static bool IsListType(Type type)
	{
		if (type != null && type.IsGenericType)
		{
			return type.GetGenericTypeDefinition() == typeof(List<>);
		}
		return false;
	}

	/// <summary>
	/// Tests for an element type rather than IsArray, so pointer and by-ref types (ref and out
	/// parameters) also count as arrays and get unwrapped by callers.
	/// </summary>
	protected static bool IsArrayType(Type type)
	{
		if (type != null)
		{
			return type.GetElementType() != null;
		}
		return false;
	}

	/// <summary>
	/// Like IsListType, only exact Dictionary&lt;TKey,TValue&gt; types match.
	/// </summary>
	internal static bool IsDictionaryType(Type type)
	{
		if (type != null && type.IsGenericType)
		{
			return type.GetGenericTypeDefinition() == typeof(Dictionary<, >);
		}
		return false;
	}

	/// <summary>
	/// Yields fields before properties, skipping members rejected by IsIgnoredMember; the sequence
	/// is lazy, so attributes are read as the caller enumerates.
	/// </summary>
	protected IEnumerable<Type> GetMemberTypes(Type type)
	{
		FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
		foreach (FieldInfo field in fields)
		{
			if (!IsIgnoredMember(field))
			{
				yield return field.FieldType;
			}
		}
		PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
		foreach (PropertyInfo property in properties)
		{
			if (!IsIgnoredMember(property))
			{
				yield return property.PropertyType;
			}
		}
	}

	/// <summary>
	/// Adds a type to the set before walking its members, so a self-referencing type or a cycle
	/// ends at the Contains check instead of recursing forever. List&lt;T&gt;, arrays and
	/// Dictionary&lt;K,V&gt; are never added themselves; only their element, key and value types
	/// are followed, and string and ExtensionDataObject are skipped.
	/// </summary>
	protected void CollectTypes(HashSet<Type> types, Type type)
	{
		// A full name starting with this prefix is rejected with an exception; ResolveTypeSpec
		// applies the same check.
		if (type.FullName.StartsWith(StringResolver.Decode(344103250)))
		{
			throw new Exception(StringResolver.Decode(344103294));
		}
		if (types.Contains(type))
		{
			return;
		}
		bool flag = false;
		if (!IsDataContract && !(type.IsClass | flag))
		{
			return;
		}
		if (type == typeof(string))
		{
			return;
		}
		if (type == typeof(ExtensionDataObject))
		{
			return;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			CollectTypes(types, type.GetGenericArguments()[0]);
			return;
		}
		if (type.IsArray)
		{
			CollectTypes(types, type.GetElementType());
			return;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<, >))
		{
			CollectTypes(types, type.GetGenericArguments()[0]);
			CollectTypes(types, type.GetGenericArguments()[1]);
			return;
		}
		types.Add(type);
		foreach (Type memberType in GetMemberTypes(type))
		{
			if (!type.IsPrimitive)
			{
				CollectTypes(types, memberType);
			}
		}
	}

	/// <summary>
	/// Walks public instance methods declared on the type, then on each base class up to but not
	/// including object, skipping property accessors and other special-name methods. Every
	/// remaining method goes into result. Only methods without SerializedNameAttribute have their
	/// return and parameter types collected, and parameters carrying that attribute are skipped
	/// too.
	/// </summary>
	protected void CollectMethods(Type type, List<MethodInfo> result, HashSet<Type> types)
	{
		MethodInfo[] methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
		foreach (MethodInfo methodInfo in methods)
		{
			if (methodInfo.IsSpecialName)
			{
				continue;
			}
			if (methodInfo.GetCustomAttributes(typeof(SerializedNameAttribute), inherit: true).Count() == 0)
			{
				CollectTypes(types, methodInfo.ReturnType);
				ParameterInfo[] parameters = methodInfo.GetParameters();
				foreach (ParameterInfo parameterInfo in parameters)
				{
					if (!parameterInfo.GetCustomAttributes(typeof(SerializedNameAttribute), inherit: true).Any())
					{
						CollectTypes(types, parameterInfo.ParameterType);
					}
				}
			}
			result.Add(methodInfo);
		}
		if (!(type.BaseType == typeof(object)))
		{
			CollectMethods(type.BaseType, result, types);
		}
	}

	/// <summary>
	/// Turns a member, parameter or return type into a descriptor. byte[] and Stream become Binary
	/// and void becomes Void before any unwrapping. One array or by-ref level and then one
	/// List&lt;T&gt; level are peeled and recorded in isWrapped: List&lt;int&gt;[] peels to
	/// List&lt;int&gt;, then to int. Returns null when CreateTypeSpec gives no descriptor or a
	/// nameless one.
	/// </summary>
	public TypeDescriptor2 ResolveTypeSpec(Type type, HashSet<string> namespaces)
	{
		if (type.FullName.StartsWith(StringResolver.Decode(344103250)))
		{
			throw new Exception(StringResolver.Decode(344103294));
		}
		if (KnownTypes.Contains(type))
		{
			if (type.FullName.LastIndexOf('.') < 0)
			{
				throw new Exception(StringResolver.Decode(344103415) + type.FullName + StringResolver.Decode(344102960));
			}
			namespaces?.Add(type.FullName.Substring(0, type.FullName.LastIndexOf('.')));
		}
		if (type == typeof(byte[]) || type == typeof(Stream))
		{
			return new TypeDescriptor2(type, StringResolver.Decode(344103046), MessageCategory.Binary, false);
		}
		if (type == typeof(void))
		{
			return new TypeDescriptor2(type, StringResolver.Decode(344103089), MessageCategory.Void, false);
		}
		bool flag = false;
		if (IsArrayType(type))
		{
			type = type.GetElementType();
			flag = true;
		}
		if (IsListType(type))
		{
			type = type.GetGenericArguments()[0];
			flag = true;
		}
		string text = BuildTypeName(type, useFullName: true, addNullable: true);
		// isReadOnly records whether the built name ends with the marker BuildTypeName appends for
		// Nullable<T>.
		bool result = text.EndsWith(StringResolver.Decode(344110846));
		// Trimming spaces and question marks from both ends passes CreateTypeSpec a name without
		// the nullable marker.
		string text2 = text.Trim(' ', '?');
		TypeDescriptor2 descriptor = CreateTypeSpec(text2, type, namespaces);
		if (descriptor == null || descriptor.Name == null)
		{
			return null;
		}
		descriptor.isWrapped = flag;
		descriptor.isReadOnly = result;
		// Tested on the unwrapped type, so List<Dictionary<K,V>> sets isGeneric as well.
		descriptor.isGeneric = IsDictionaryType(type);
		return descriptor;
	}

	/// <summary>
	/// Switches on the FNV-1a hash of the lowercased name, and each case re-checks the exact string
	/// so a colliding name falls through. Matching cases map several names onto one shared name
	/// with a scalar MessageCategory. Unmatched names go on to the ExtensionDataObject,
	/// IEnumerable&lt;T&gt;, Nullable&lt;T&gt; and enum checks.
	/// </summary>
	public TypeDescriptor2 CreateTypeSpec(string name, Type type, HashSet<string> namespaces)
	{
		string text = name;
		string text2 = name.ToLower();
		switch (Fnv1aHasher.ComputeFnv1a(text2))
		{
		case 3248684926u:
			if (text2 == StringResolver.Decode(344103125))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344103102), MessageCategory.String, false);
			}
			break;
		case 2133018345u:
			if (text2 == StringResolver.Decode(344103082))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344103102), MessageCategory.String, false);
			}
			break;
		case 2604376156u:
			if (text2 == StringResolver.Decode(344103113))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344103102), MessageCategory.String, false);
			}
			break;
		case 2797886853u:
			if (text2 == StringResolver.Decode(344103102))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344103102), MessageCategory.String, false);
			}
			break;
		case 2679997701u:
			if (text2 == StringResolver.Decode(344103166))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344097415), MessageCategory.String, false);
			}
			break;
		case 3270303571u:
			if (text2 == StringResolver.Decode(344097415))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344097415), MessageCategory.String, false);
			}
			break;
		case 64103268u:
			if (text2 == StringResolver.Decode(344123155))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344097415), MessageCategory.String, false);
			}
			break;
		case 2699759368u:
			if (text2 == StringResolver.Decode(344123187))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344123187), MessageCategory.String, false);
			}
			break;
		case 1487069339u:
			if (text2 == StringResolver.Decode(344123167))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344123187), MessageCategory.String, false);
			}
			break;
		case 3399185392u:
			if (text2 == StringResolver.Decode(344123198))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344122893), MessageCategory.Integer, false);
			}
			break;
		case 2336348659u:
			if (text2 == StringResolver.Decode(344123226))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344122893), MessageCategory.Integer, false);
			}
			break;
		case 1774064579u:
			if (text2 == StringResolver.Decode(344123213))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344122893), MessageCategory.Integer, false);
			}
			break;
		case 3437915536u:
			if (text2 == StringResolver.Decode(344123239))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344122893), MessageCategory.Integer, false);
			}
			break;
		case 398550328u:
			if (text2 == StringResolver.Decode(344123268))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344123268), MessageCategory.Long, false);
			}
			break;
		case 503664103u:
			if (text2 == StringResolver.Decode(344123280))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344123268), MessageCategory.Long, false);
			}
			break;
		case 2218649502u:
			if (text2 == StringResolver.Decode(344123319))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344123306), MessageCategory.Boolean, false);
			}
			break;
		case 3365180733u:
			if (text2 == StringResolver.Decode(344123306))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344123306), MessageCategory.Boolean, false);
			}
			break;
		case 801448826u:
			if (text2 == StringResolver.Decode(344123351))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344123376), MessageCategory.Float, false);
			}
			break;
		case 4225688255u:
			if (text2 == StringResolver.Decode(344123332))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344123376), MessageCategory.Float, false);
			}
			break;
		case 2515107422u:
			if (text2 == StringResolver.Decode(344123376))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344123376), MessageCategory.Float, false);
			}
			break;
		case 3415750305u:
			if (text2 == StringResolver.Decode(344123390))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344123390), MessageCategory.Double, false);
			}
			break;
		case 2923133227u:
			if (text2 == StringResolver.Decode(344123371))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344123390), MessageCategory.Double, false);
			}
			break;
		case 748388108u:
			if (text2 == StringResolver.Decode(344066496))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344066496), MessageCategory.DateTime, false);
			}
			break;
		case 487321167u:
			if (text2 == StringResolver.Decode(344122911))
			{
				return new TypeDescriptor2(type, StringResolver.Decode(344066496), MessageCategory.DateTime, false);
			}
			break;
		}
		// Returning null here makes ResolveTypeSpec return null as well.
		if (type == typeof(ExtensionDataObject))
		{
			return null;
		}
		CollectionKind kind = CollectionKind.Single;
		string empty = null;
		string empty2 = null;
		if (type != null)
		{
			// Only the exact IEnumerable<T> interface marks a sequence, and sequences skip
			// RegisterType below.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
			{
				kind = CollectionKind.Sequence;
			}
			// Recurses on the underlying type's full name, so the underlying type goes through the
			// switch and checks as itself.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				Type underlyingType = Nullable.GetUnderlyingType(type);
				return CreateTypeSpec(underlyingType.FullName, underlyingType, namespaces);
			}
			// name and text both take GetTypeName's result; for enums, name is then replaced by a
			// fixed name while text keeps the type name.
			name = GetTypeName(type);
			text = name;
			if (type.IsEnum)
			{
				kind = CollectionKind.Enum;
				empty = name;
				// Alias lists every enum member name in Enum.GetNames order, joined with a fixed
				// separator.
				empty2 = string.Join(StringResolver.Decode(344078229), Enum.GetNames(type));
				EnumTypes.Add(type);
				if (namespaces != null)
				{
					RegisterType(namespaces, name, type, isEnum: true);
				}
				name = StringResolver.Decode(344122942);
			}
		}
		// When type is null, name stays as the string passed in, and RegisterType receives a null
		// type.
		if (type == null || !type.IsEnum)
		{
			if (kind != CollectionKind.Sequence && namespaces != null)
			{
				RegisterType(namespaces, name, type, isEnum: false);
			}
		}
		TypeDescriptor2 descriptor = new TypeDescriptor2(type, text, name, kind, false, type);
		if (kind == CollectionKind.Enum)
		{
			descriptor.Suffix = empty;
			descriptor.Alias = empty2;
		}
		return descriptor;
	}

	/// <summary>
	/// Generic types use BuildTypeName's flattened full-name form, arrays their element's short
	/// name, and other types their own short name. Nested types replace that with the last dotted
	/// segment of FullName with a fixed substring removed, then drop each marked enclosing type's
	/// name. String.Replace removes every match, even inside the nested type's own name. Enums get
	/// a fixed suffix unless already present.
	/// </summary>
	public string GetTypeName(Type type)
	{
		string text = ((!type.IsGenericType) ? (IsArrayType(type) ? BuildTypeName(type.GetElementType(), useFullName: false, addNullable: false) : BuildTypeName(type, useFullName: false, addNullable: false)) : BuildTypeName(type, useFullName: true, addNullable: false));
		if (type.IsNested)
		{
			text = type.FullName.Split('.').Last().Replace(StringResolver.Decode(344105407), string.Empty);
			List<Type> list = new List<Type>();
			CollectDeclaringTypes(type, list);
			IEnumerable<Type> enumerable = from declaringType in list
				where declaringType.GetCustomAttributes(inherit: true).Count((object attribute) => attribute is ImplicitMarkerAttribute) > 0
				select declaringType;
			foreach (Type item in enumerable)
			{
				text = text.Replace(item.Name, string.Empty);
			}
		}
		if (type.IsEnum && !text.EndsWith(StringResolver.Decode(344122921)))
		{
			text += StringResolver.Decode(344122921);
		}
		return text;
	}

	/// <summary>
	/// Returns the nameMap entry for GetTypeName's result when there is one; with a null map or no
	/// entry the name comes back unchanged.
	/// </summary>
	public string GetMappedTypeName(Type type, Dictionary<string, string> nameMap)
	{
		string text = GetTypeName(type);
		if (nameMap != null && nameMap.ContainsKey(text))
		{
			text = nameMap[text];
		}
		return text;
	}

	/// <summary>
	/// Appends enclosing types innermost first and stops at a top-level type.
	/// </summary>
	private void CollectDeclaringTypes(Type type, List<Type> declaringTypes)
	{
		if (!(type.DeclaringType == null))
		{
			declaringTypes.Add(type.DeclaringType);
			CollectDeclaringTypes(type.DeclaringType, declaringTypes);
		}
	}

	/// <summary>
	/// Shares CreateTypeSpec's name mapping but returns only a name. Nullable&lt;T&gt; builds the
	/// underlying name and, when addNullable is set, appends a marker. Other generics drop
	/// namespace and arity, then append each argument's built name with its first letter
	/// upper-cased: List&lt;Order&gt;, with "order" matching no case, gives "List" + "Order" =
	/// "ListOrder". Arrays get a fixed prefix before the element name.
	/// </summary>
	public static string BuildTypeName(Type type, bool useFullName, bool addNullable)
	{
		string text = (useFullName ? type.FullName : type.Name);
		string text2 = text.ToLower();
		switch (Fnv1aHasher.ComputeFnv1a(text2))
		{
		case 3248684926u:
			if (text2 == StringResolver.Decode(344103125))
			{
				return StringResolver.Decode(344103102);
			}
			break;
		case 2133018345u:
			if (text2 == StringResolver.Decode(344103082))
			{
				return StringResolver.Decode(344103102);
			}
			break;
		case 2604376156u:
			if (text2 == StringResolver.Decode(344103113))
			{
				return StringResolver.Decode(344103102);
			}
			break;
		case 2797886853u:
			if (text2 == StringResolver.Decode(344103102))
			{
				return StringResolver.Decode(344103102);
			}
			break;
		case 2679997701u:
			if (text2 == StringResolver.Decode(344103166))
			{
				return StringResolver.Decode(344097415);
			}
			break;
		case 3270303571u:
			if (text2 == StringResolver.Decode(344097415))
			{
				return StringResolver.Decode(344097415);
			}
			break;
		case 64103268u:
			if (text2 == StringResolver.Decode(344123155))
			{
				return StringResolver.Decode(344097415);
			}
			break;
		case 2699759368u:
			if (text2 == StringResolver.Decode(344123187))
			{
				return StringResolver.Decode(344123187);
			}
			break;
		case 1487069339u:
			if (text2 == StringResolver.Decode(344123167))
			{
				return StringResolver.Decode(344123187);
			}
			break;
		case 1774064579u:
			if (text2 == StringResolver.Decode(344123213))
			{
				return StringResolver.Decode(344122893);
			}
			break;
		case 3437915536u:
			if (text2 == StringResolver.Decode(344123239))
			{
				return StringResolver.Decode(344122893);
			}
			break;
		case 398550328u:
			if (text2 == StringResolver.Decode(344123268))
			{
				return StringResolver.Decode(344123268);
			}
			break;
		case 503664103u:
			if (text2 == StringResolver.Decode(344123280))
			{
				return StringResolver.Decode(344123268);
			}
			break;
		case 2218649502u:
			if (text2 == StringResolver.Decode(344123319))
			{
				return StringResolver.Decode(344123306);
			}
			break;
		case 3365180733u:
			if (text2 == StringResolver.Decode(344123306))
			{
				return StringResolver.Decode(344123306);
			}
			break;
		case 801448826u:
			if (text2 == StringResolver.Decode(344123351))
			{
				return StringResolver.Decode(344123376);
			}
			break;
		case 4225688255u:
			if (text2 == StringResolver.Decode(344123332))
			{
				return StringResolver.Decode(344123376);
			}
			break;
		case 2515107422u:
			if (text2 == StringResolver.Decode(344123376))
			{
				return StringResolver.Decode(344123376);
			}
			break;
		case 3415750305u:
			if (text2 == StringResolver.Decode(344123390))
			{
				return StringResolver.Decode(344123390);
			}
			break;
		case 2923133227u:
			if (text2 == StringResolver.Decode(344123371))
			{
				return StringResolver.Decode(344123390);
			}
			break;
		}
		if (type.IsGenericType)
		{
			if (type.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				text = BuildTypeName(Nullable.GetUnderlyingType(type), useFullName, addNullable: false);
				if (addNullable)
				{
					text += StringResolver.Decode(344110846);
				}
			}
			else
			{
				// "System.Collections.Generic.List`1[[...]]" is cut to
				// "System.Collections.Generic.List", then to "List".
				text = text.Substring(0, text.IndexOf('`'));
				text = text.Substring(text.LastIndexOf('.') + 1);
				Type[] genericArguments = type.GetGenericArguments();
				foreach (Type argument in genericArguments)
				{
					// Arguments use short names without the nullable marker, so the result stays a
					// single word.
					string text3 = BuildTypeName(argument, useFullName: false, addNullable: false);
					text = text + text3.Substring(0, 1).ToUpper() + text3.Substring(1);
				}
			}
		}
		else if (IsArrayType(type))
		{
			text = StringResolver.Decode(344122966) + BuildTypeName(type.GetElementType(), useFullName, addNullable: false);
		}
		return text;
	}

	private string MapName(string name, Dictionary<string, string> nameMap)
	{
		if (nameMap != null && nameMap.ContainsKey(name))
		{
			return nameMap[name];
		}
		return name;
	}

	/// <summary>
	/// Builds nodes for readable public instance properties, then public instance fields, each
	/// group in MetadataToken order because reflection returns members in no guaranteed order. Each
	/// node gets the resolved descriptor, its name mapped through nameMap, and the first
	/// SerializedNameAttribute's Name as description and its Excluded as isEnabled.
	/// </summary>
	protected List<SettingsNode> GetMembers(Type type, Dictionary<string, string> nameMap, HashSet<string> namespaces)
	{
		List<SettingsNode> list = new List<SettingsNode>();
		bool flag = type.GetCustomAttributes(typeof(DataContractAttribute), inherit: true).FirstOrDefault() != null;
		PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
		foreach (PropertyInfo propertyInfo in properties.OrderBy((PropertyInfo property) => property.MetadataToken))
		{
			if (!propertyInfo.CanRead)
			{
				continue;
			}
			if (!(propertyInfo.PropertyType == typeof(ExtensionDataObject)) && !IsIgnoredMember(propertyInfo))
			{
				TypeDescriptor2 descriptor = ResolveTypeSpec(propertyInfo.PropertyType, namespaces);
				DataMemberAttribute dataMemberAttribute = (DataMemberAttribute)propertyInfo.GetCustomAttributes(typeof(DataMemberAttribute), inherit: true).FirstOrDefault();
				// For properties, isActive follows DataMember.IsRequired only when the type has
				// DataContractAttribute, defaulting to true; fields below use IsRequired whenever
				// DataMember is present.
				list.Add(new SettingsNode
				{
					name = MapName(propertyInfo.Name, nameMap),
					parent = descriptor,
					description = propertyInfo.GetCustomAttributes(typeof(SerializedNameAttribute), inherit: true).Select((object attribute) => ((SerializedNameAttribute)attribute).Name).FirstOrDefault(),
					isEnabled = propertyInfo.GetCustomAttributes(typeof(SerializedNameAttribute), inherit: true).Select((object attribute) => ((SerializedNameAttribute)attribute).Excluded).FirstOrDefault(),
					isActive = (flag ? dataMemberAttribute?.IsRequired ?? true : true)
				});
			}
		}
		FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
		foreach (FieldInfo fieldInfo in fields.OrderBy((FieldInfo field) => field.MetadataToken))
		{
			if (!IsIgnoredMember(fieldInfo))
			{
				TypeDescriptor2 descriptor2 = ResolveTypeSpec(fieldInfo.FieldType, namespaces);
				DataMemberAttribute dataMemberAttribute2 = (DataMemberAttribute)fieldInfo.GetCustomAttributes(typeof(DataMemberAttribute), inherit: true).FirstOrDefault();
				list.Add(new SettingsNode
				{
					name = MapName(fieldInfo.Name, nameMap),
					parent = descriptor2,
					description = fieldInfo.GetCustomAttributes(typeof(SerializedNameAttribute), inherit: true).Select((object attribute) => ((SerializedNameAttribute)attribute).Name).FirstOrDefault(),
					isEnabled = fieldInfo.GetCustomAttributes(typeof(SerializedNameAttribute), inherit: true).Select((object attribute) => ((SerializedNameAttribute)attribute).Excluded).FirstOrDefault(),
					isActive = dataMemberAttribute2?.IsRequired ?? true
				});
			}
		}
		// Members with a non-null description escape this check. Because SerializedNameAttribute's
		// Name defaults to an empty string, the attribute alone exempts a member. All clashing
		// names go into the ArgumentException message, each preceded by a fixed separator.
		if (ValidateMemberNames)
		{
			HashSet<string> second = new HashSet<string> { StringResolver.Decode(344075153) };
			IEnumerable<string> enumerable = list.Where((SettingsNode node) => node.description == null).Select((SettingsNode node) => node.name).Intersect(second)
				.ToList();
			if (enumerable.Any())
			{
				throw new ArgumentException(string.Format(StringResolver.Decode(344122946) + type.Name, enumerable.Aggregate(string.Empty, (string current, string next) => current + StringResolver.Decode(344073742) + next)));
			}
		}
		return list;
	}

	/// <summary>
	/// Sets ContractVersion first, so WriteTypeDefinition sees the requested version. Caller nodes
	/// come before constructor-parameter nodes. The out set holds every type gathered from
	/// constructor parameters and method signatures.
	/// </summary>
	public void GenerateContract(string contractName, IEnumerable<ItemGroup> groups, IEnumerable<SettingsNode> nodes, Type type, bool isVisible, out HashSet<Type> types, int version)
	{
		ContractVersion = version;
		List<SettingsNode> list = new List<SettingsNode>();
		if (nodes != null)
		{
			list.AddRange(nodes);
		}
		HashSet<string> hashSet = new HashSet<string>();
		types = new HashSet<Type>();
		ConstructorInfo[] constructors = type.GetConstructors();
		// Parameters of every public constructor are appended, so overloads add one node per
		// parameter of each; GetConstructors with no flags returns only public constructors.
		foreach (ConstructorInfo constructorInfo in constructors)
		{
			if (!constructorInfo.IsPublic)
			{
				continue;
			}
			ParameterInfo[] parameters = constructorInfo.GetParameters();
			foreach (ParameterInfo parameterInfo in parameters)
			{
				Type parameterType = parameterInfo.ParameterType;
				string name = parameterInfo.Name;
				TypeDescriptor2 descriptor = ResolveTypeSpec(parameterType, hashSet);
				list.Add(new SettingsNode
				{
					name = name,
					parent = descriptor
				});
				CollectTypes(types, parameterInfo.ParameterType);
			}
		}
		List<MethodInfo> list2 = new List<MethodInfo>();
		CollectMethods(type, list2, types);
		// ToList takes a snapshot because CollectTypes adds to the set, and a HashSet cannot
		// change while it is enumerated.
		foreach (Type item in types.ToList())
		{
			CollectTypes(types, item);
		}
		List<ItemGroup> list3 = new List<ItemGroup>();
		if (groups != null)
		{
			list3.AddRange(groups);
		}
		foreach (MethodInfo method in list2)
		{
			// Methods with SerializedNameAttribute resolve their return type with a null namespace
			// set, so nothing gets registered for them, and their group gets no parameter items.
			bool flag = method.GetCustomAttributes(typeof(SerializedNameAttribute), inherit: true).Count() > 0;
			TypeDescriptor2 descriptor2 = ResolveTypeSpec(method.ReturnType, flag ? null : hashSet);
			ItemGroup itemGroup = new ItemGroup();
			itemGroup.isRequired = method.GetCustomAttribute<RemoteMethodAttribute>(inherit: true) != null || method.GetCustomAttribute<LocalMethodAttribute>(inherit: true) != null;
			itemGroup.name = method.Name;
			itemGroup.items = new List<SettingsNode>();
			itemGroup.options = descriptor2;
			// True when the method carries at least one attribute of type br or bs.
			itemGroup.isEnabled = method.GetCustomAttributes(typeof(br), inherit: true).Count() + method.GetCustomAttributes(typeof(bs), inherit: true).Count() > 0;
			itemGroup.label = method.GetCustomAttributes(typeof(SerializedNameAttribute), inherit: true).Select((object attribute) => ((SerializedNameAttribute)attribute).Name).FirstOrDefault();
			itemGroup.isReadOnly = method.CustomAttributes.Any((CustomAttributeData attributeData) => attributeData.AttributeType == typeof(ServiceOperationAttribute));
			itemGroup.isVisible = isVisible;
			list3.Add(itemGroup);
			if (flag)
			{
				continue;
			}
			List<SettingsNode> list4 = itemGroup.items;
			ParameterInfo[] parameters = method.GetParameters();
			// Parameters with defaults are marked hidden and keep the default in tag. For
			// parameters without one, reflection's DefaultValue is DBNull.Value, which
			// FormatDefaultValue prints through ToString as an empty string.
			foreach (ParameterInfo parameterInfo2 in parameters)
			{
				TypeDescriptor2 descriptor3 = ResolveTypeSpec(parameterInfo2.ParameterType, hashSet);
				list4.Add(new SettingsNode
				{
					name = parameterInfo2.Name,
					parent = descriptor3,
					description = parameterInfo2.GetCustomAttributes(typeof(SerializedNameAttribute), inherit: true).Select((object attribute) => ((SerializedNameAttribute)attribute).Name).FirstOrDefault(),
					isHidden = parameterInfo2.HasDefaultValue,
					tag = parameterInfo2.DefaultValue
				});
			}
		}
		// Sorting by name, including caller-supplied groups, makes output independent of
		// reflection order; OrderBy is stable, so overloads keep their relative order.
		list3 = list3.OrderBy((ItemGroup group) => group.name).ToList();
		WriteTypeDefinition(contractName, list3, list, hashSet);
	}

	/// <summary>
	/// Renders a node's default value: null gives a fixed literal, and strings and chars go through
	/// fixed format templates. float and double use the invariant culture, so 1.5f prints "1.5"
	/// under any locale. Other values use their own ToString, which may follow the current culture.
	/// </summary>
	internal static string FormatDefaultValue(SettingsNode node)
	{
		if (node.tag == null)
		{
			return StringResolver.Decode(344112424);
		}
		Type type = node.tag.GetType();
		if (type == typeof(string))
		{
			return string.Format(StringResolver.Decode(344123013), node.tag);
		}
		if (type == typeof(char))
		{
			return string.Format(StringResolver.Decode(344123057), node.tag);
		}
		if (type == typeof(float))
		{
			return Convert.ToString((float)node.tag, System.Globalization.CultureInfo.InvariantCulture);
		}
		if (type == typeof(double))
		{
			return Convert.ToString((double)node.tag, System.Globalization.CultureInfo.InvariantCulture);
		}
		return node.tag.ToString();
	}

	/// <summary>
	/// Read from members, parameters and methods; Name defaults to an empty string, so the
	/// attribute's presence gives a non-null description even when no Name is set.
	/// </summary>
	public sealed class SerializedNameAttribute : Attribute
	{
		public bool Excluded;

		public string Name = string.Empty;

		public string Namespace = string.Empty;

		public SerializedNameAttribute()
		{
		}
	}
}
