/*
 * Maps objects to and from XML by reflection: simple values become attributes of an element, while
 * nested objects, arrays and List<> instances become child elements. Reading starts at ReadObject
 * or PopulateObject, which walk public fields and writable properties and hand each to
 * ReadMemberValue, while ReadCollection and EnumerateItems build arrays and lists from child
 * elements. Writing starts at ToXmlString, ToElement or SerializeInto, which call WriteValue for
 * each member and WriteList for each collection. The typed Read methods parse attribute text and
 * wrap format errors in InvalidValueException, prefixed with a path from GetElementPath. Both
 * directions share encodings: timestamps as milliseconds since the Unix epoch, enums as number and
 * name, byte arrays as base64, and null collections as a child element carrying a marker
 * attribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;

public partial class XmlObjectMapper
{
    /// <summary>
    /// While set, WriteValue writes arrays and List&lt;&gt; of int, float or double as one joined
    /// attribute instead of a child element per item. Being readonly and initialised to true, it is
    /// always set in this class.
    /// </summary>
    private readonly bool writeNumericListsAsAttributes = true;

    public XmlObjectMapper()
    {
    }

    /* Returns an object representative of Null */
    public static object DbNullValue()
    {
        // DBNull.Value serves as the "no current value" marker that GetMemberValue and
        // EnumerateItems pass to ReadMemberValue, so it stays distinct from a real null.
        return DBNull.Value;
    }

    /* Returns the child element with the given name; if required and missing, a MissingNodeException is thrown */
    public XElement RequireElement(XElement element, string Name, bool required)
    {
        // The child element is looked up first. A same-named attribute is consulted only when no
        // child exists.
        XElement xElement = element.Element((XName)Name);
        if (xElement == null)
        {
            XAttribute xattribute = element.Attribute((XName)Name);
            if (xattribute != null)
            {
                // An empty attribute of the same name stands for an absent value, so null is
                // returned here even when required is true, and no exception is thrown.
                if (xattribute.Value == string.Empty)
                {
                    return null;
                }
            }
        }
        if (required && xElement == null)
        {
            // Required children that are missing fail with the node path, so a caller never
            // receives null from a required lookup.
            throw new MissingNodeException(XmlObjectMapper.GetElementPath(element, Name) + StringResolver.Decode(344096909));
        }
        return xElement;
    }

    /* Returns a string attribute from Xml, or the default value when it is missing */
    public string ReadAttributeOr(XElement element, string Name, string defaultValue)
    {
        // Passing false means a missing attribute yields null instead of throwing.
        XAttribute xattribute = XmlObjectMapper.GetAttributeNode(element, Name, false);
        if (xattribute == null)
        {
            return defaultValue;
        }
        return xattribute.Value;
    }

    /* Returns a required string attribute from Xml */
    public string ReadElementValue(XElement element, string Name)
    {
        // Passing true makes a missing attribute throw MissingNodeException with its path. This is
        // the strict read behind every typed reader called without a default.
        return XmlObjectMapper.GetAttributeNode(element, Name, true).Value;
    }

    /* Returns a long attribute from Xml */
    public long ReadInt64(XElement element, string Name, long? defaultNullable)
    {
        long result;
        try
        {
            // A null default makes the attribute required. A non-null default is turned into text
            // so it goes through the same parse as real input. Only FormatException is wrapped, so
            // MissingNodeException and OverflowException reach the caller unchanged.
            result = long.Parse(defaultNullable == null ? this.ReadElementValue(element, Name) : this.ReadAttributeOr(element, Name, defaultNullable.Value.ToString()));
        }
        catch (FormatException ex)
        {
            throw new InvalidValueException(XmlObjectMapper.GetElementPath(element, Name) + StringResolver.Decode(344080250) + ex.Message);
        }
        return result;
    }

    /* Returns an integer attribute from Xml */
    public int ReadInt32(XElement element, string Name, int? defaultNullable)
    {
        int result;
        try
        {
            // Same scheme as ReadInt64: the default is formatted to text and parsed back, and a
            // missing attribute with no default throws MissingNodeException, which is not caught
            // here.
            result = int.Parse(defaultNullable == null ? this.ReadElementValue(element, Name) : this.ReadAttributeOr(element, Name, defaultNullable.Value.ToString()));
        }
        catch (FormatException ex)
        {
            throw new InvalidValueException(XmlObjectMapper.GetElementPath(element, Name) + StringResolver.Decode(344080250) + ex.Message);
        }
        return result;
    }

    /* Returns a long attribute from Xml */
    public long ReadLongValue(XElement element, string Name, long? defaultNullable)
    {
        long result;
        try
        {
            // Behaves exactly like ReadInt64: a required attribute when no default is given,
            // otherwise the attribute or the default formatted as text.
            result = long.Parse(defaultNullable == null ? this.ReadElementValue(element, Name) : this.ReadAttributeOr(element, Name, defaultNullable.Value.ToString()));
        }
        catch (FormatException ex)
        {
            throw new InvalidValueException(XmlObjectMapper.GetElementPath(element, Name) + StringResolver.Decode(344080250) + ex.Message);
        }
        return result;
    }

    /* Returns a positive integer attribute from Xml, or null when the value is not positive */
    public int? ReadOptionalInt32(XElement element, string Name)
    {
        int? result;
        try
        {
            // The attribute is always required here. For example, "7" gives 7, while "0" or "-3"
            // give null, so only positive numbers survive.
            int parsed = int.Parse(this.ReadElementValue(element, Name));
            result = ((parsed > 0) ? new int?(parsed) : null);
        }
        catch (FormatException ex)
        {
            throw new InvalidValueException(XmlObjectMapper.GetElementPath(element, Name) + StringResolver.Decode(344080250) + ex.Message);
        }
        return result;
    }

    /* Returns an unsigned integer attribute from Xml */
    public uint ReadUInt32(XElement element, string Name, uint? defaultNullable)
    {
        uint result;
        try
        {
            // Negative text such as "-1" does not match the unsigned format. uint.Parse then
            // raises an OverflowException, which passes through because only FormatException is
            // caught.
            result = uint.Parse(defaultNullable == null ? this.ReadElementValue(element, Name) : this.ReadAttributeOr(element, Name, defaultNullable.Value.ToString()));
        }
        catch (FormatException ex)
        {
            throw new InvalidValueException(XmlObjectMapper.GetElementPath(element, Name) + StringResolver.Decode(344080250) + ex.Message);
        }
        return result;
    }

    /* Returns a timestamp attribute from Xml, parsed and converted to a DateTime. Note that timestamp resolution is only in milliseconds */
    public DateTime? ReadUnixDateTime(XElement element, string Name, DateTime? defaultNullable)
    {
        // An absent attribute returns the caller's default without parsing. A present one must
        // parse as a long.
        if (XmlObjectMapper.GetAttributeNode(element, Name, false) == null)
        {
            return defaultNullable;
        }
        long milliseconds = this.ReadInt64(element, Name, null);
        // Zero is read as "no time" and gives null, not the epoch itself. This lets
        // ReadRequiredDateTime reject both missing and zero values.
        if (milliseconds == 0L)
        {
            return null;
        }
        // Milliseconds are added to the UTC Unix epoch. For example, 1500 gives one and a half
        // seconds past it, matching the truncated millisecond count that WriteValue produces for
        // DateTime.
        return new DateTime?(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds((double)milliseconds));
    }

    /* Returns a required timestamp attribute from Xml, parsed and converted to a DateTime */
    public DateTime ReadRequiredDateTime(XElement element, string Name)
    {
        // With a null default, both a missing attribute and a stored zero come back as null, so
        // both cases end in the InvalidValueException below, not MissingNodeException.
        DateTime? dateTime = this.ReadUnixDateTime(element, Name, null);
        if (!dateTime.HasValue)
        {
            throw new InvalidValueException(XmlObjectMapper.GetElementPath(element, Name) + StringResolver.Decode(344096957));
        }
        return dateTime.Value;
    }

    /* Returns a real number attribute from Xml */
    public double ReadDouble(XElement element, string Name, double? defaultNullable)
    {
        double result;
        try
        {
            // Both the default and the attribute use the invariant culture, so "1.5" parses the
            // same under any current culture and a default survives its own round trip.
            result = double.Parse(defaultNullable == null ? this.ReadElementValue(element, Name) : this.ReadAttributeOr(element, Name, defaultNullable.Value.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }
        catch (FormatException ex)
        {
            throw new InvalidValueException(XmlObjectMapper.GetElementPath(element, Name) + StringResolver.Decode(344080250) + ex.Message);
        }
        return result;
    }

    /* Returns a real number attribute from Xml, or null when it is NaN */
    public double? ReadOptionalDouble(XElement element, string Name)
    {
        double? result;
        try
        {
            // Under the invariant culture the text "NaN" parses to double.NaN, which is mapped to
            // null. Other values, including infinities, pass through.
            double parsed = double.Parse(this.ReadElementValue(element, Name), CultureInfo.InvariantCulture);
            result = (double.IsNaN(parsed) ? null : new double?(parsed));
        }
        catch (FormatException ex)
        {
            throw new InvalidValueException(XmlObjectMapper.GetElementPath(element, Name) + StringResolver.Decode(344080250) + ex.Message);
        }
        return result;
    }

    /* Returns a boolean attribute from Xml, or null when it is empty */
    public bool? ReadOptionalBool(XElement element, string Name)
    {
        // The attribute is required here, so only an empty attribute gives null. A missing one
        // throws MissingNodeException from ReadElementValue.
        if (string.IsNullOrEmpty(this.ReadElementValue(element, Name)))
        {
            return null;
        }
        return new bool?(this.ReadBool(element, Name, null));
    }

    /* Returns a boolean attribute from Xml */
    public bool ReadBool(XElement element, string Name, bool? defaultNullable)
    {
        // A default is written with bool.ToString, which gives "True" or "False". The lower-casing
        // below then matches it against bool.TrueString or bool.FalseString.
        string text = (defaultNullable == null) ? this.ReadElementValue(element, Name) : this.ReadAttributeOr(element, Name, defaultNullable.Value.ToString());
        if (text != null)
        {
            // Lower-casing makes the comparison case-insensitive. For example, "TRUE" and "True"
            // both match the lowercase TrueString.
            text = text.ToLower();
        }
        if (text == StringResolver.Decode(344066074) || text == bool.TrueString.ToLower())
        {
            return true;
        }
        if (text == StringResolver.Decode(344084849) || text == bool.FalseString.ToLower())
        {
            return false;
        }
        // Any text other than the two accepted spellings for each value, including an empty
        // string, ends here.
        throw new InvalidValueException(XmlObjectMapper.GetElementPath(element, Name) + StringResolver.Decode(344096987));
    }

    /* Returns an enum value read from an attribute */
    public T ReadEnum<T>(XElement element, string Name)
    {
        // The attribute is required. Its text may be a plain enum name or the number-and-name form
        // that WriteValue writes for enums.
        string value = this.ReadElementValue(element, Name);
        return (T)this.ParseEnumValue(typeof(T), value);
    }

    /* Reads the value of a base64-encoded attribute */
    public virtual byte[] ReadBytes(XElement element, string Name, byte[] defaultNullable)
    {
        // The attribute is required only when no default array is given, so a missing attribute
        // with a default returns that default.
        XAttribute xattribute = XmlObjectMapper.GetAttributeNode(element, Name, defaultNullable == null);
        if (xattribute == null)
        {
            return defaultNullable;
        }
        byte[] result;
        try
        {
            // The three encodings match WriteValue and WriteBytes: an empty string means a null
            // array, a fixed marker string means a zero-length array, and anything else is base64.
            // For example, "AQI=" decodes to the two bytes 1 and 2.
            if (xattribute.Value == string.Empty)
            {
                result = null;
            }
            else if (xattribute.Value == StringResolver.Decode(344097017))
            {
                result = new byte[0];
            }
            else
            {
                result = Convert.FromBase64String(xattribute.Value);
            }
        }
        catch (Exception ex)
        {
            // Every failure here, including a base64 FormatException, becomes
            // InvalidValueException with the node path.
            throw new InvalidValueException(XmlObjectMapper.GetElementPath(element, Name) + StringResolver.Decode(344080250) + ex.Message);
        }
        return result;
    }

    /* Reads the value of a base64-encoded attribute as a stream */
    public virtual Stream ReadStream(XElement element, string Name, Stream defaultNullable)
    {
        // The default stream is returned only when one was given and the attribute is missing.
        // Otherwise the attribute is required, and an empty value, which decodes to null, also
        // falls back to the default.
        byte[] bytes = (defaultNullable != null && XmlObjectMapper.GetAttributeNode(element, Name, false) == null) ? null : this.ReadBytes(element, Name, null);
        if (bytes == null)
        {
            return defaultNullable;
        }
        // The returned MemoryStream wraps the decoded array, and the caller owns it.
        return new MemoryStream(bytes);
    }

    /* Reads an attribute and passes its value to the function f */
    private T ParseAttribute<T>(XElement element, string Name, Func<string, T> f)
    {
        T result;
        try
        {
            // MissingNodeException thrown by ReadElementValue is also inside this try, so a
            // missing attribute surfaces here as InvalidValueException, unlike in the typed
            // readers.
            result = f(this.ReadElementValue(element, Name));
        }
        catch (Exception ex)
        {
            throw new InvalidValueException(XmlObjectMapper.GetElementPath(element, Name) + StringResolver.Decode(344080250) + ex.Message);
        }
        return result;
    }

    /* Builds the path of a node by prepending the names of its parent elements */
    protected static string GetElementPath(XElement element, string Name)
    {
        // The parent names are prepended one level at a time, and the loop stops at the root, so
        // the root's own name is never included. For example, root > a > b with Name "x" gives
        // "a", separator, "b", separator, "x".
        string path = Name;
        while (element.Parent != null)
        {
            path = element.Name + StringResolver.Decode(344090239) + path;
            element = element.Parent;
        }
        return path;
    }

    /* Returns the XML attribute; if required and missing, a MissingNodeException is thrown */
    protected static XAttribute GetAttributeNode(XElement element, string Name, bool required)
    {
        // The lookup ignores child elements and checks only attributes of this element.
        XAttribute xattribute = element.Attribute((XName)Name);
        if (required)
        {
            if (xattribute == null)
            {
                throw new MissingNodeException(XmlObjectMapper.GetElementPath(element, Name));
            }
        }
        return xattribute;
    }

    /* Hook for derived types; returns the value unchanged */
    public virtual object ConvertValue(Type type, object value)
    {
        return value;
    }

    /* Determines if the type is one of the supported Nullable types */
    protected bool IsNullableSimpleType(Type type)
    {
        // The list is rebuilt on every call and matched by exact type, so a nullable type not
        // listed here returns false.
        List<Type> list = new List<Type>();
        list.Add(typeof(bool?));
        list.Add(typeof(int?));
        list.Add(typeof(uint?));
        list.Add(typeof(long?));
        list.Add(typeof(ulong?));
        list.Add(typeof(double?));
        list.Add(typeof(float?));
        list.Add(typeof(DateTime?));
        list.Add(typeof(DateTimeOffset?));
        list.Add(typeof(Float2?));
        list.Add(typeof(FloatVector3?));
        list.Add(typeof(Vector4?));
        list.Add(typeof(Double2?));
        list.Add(typeof(Vector3D?));
        list.Add(typeof(Vector4D?));

        return list.Contains(type);
    }

    /* Splits a space-separated string such as "1 2 3 4 5" and converts each part in a culture invariant manner */
    private static IList<T> ParseList<T>(string s, Func<string, CultureInfo, T> f, bool outputArray)
    {
        // Blank input gives an empty collection. Otherwise every single space separates a part, so
        // two spaces in a row hand an empty string to f.
        IEnumerable<T> source = string.IsNullOrWhiteSpace(s) ?
            new List<T>() :
            s.Split(new char[] { ' ' }).Select((string t) => f(t, CultureInfo.InvariantCulture));

        if (outputArray)
        {
            // The Select above is lazy, so f runs only here, once per part, when the array or list
            // is materialised.
            return source.ToArray<T>();
        }
        return source.ToList<T>();
    }

    /* Constructs an array, list or object of type t from the child element with the given name */
    private object ReadCollection(Type t, string Name, XElement XParent, string ParentNetname, bool optional)
    {
        // An optional collection with no child element yields null. A required one throws from
        // RequireElement.
        XElement xelement = this.RequireElement(XParent, Name, !optional);
        // The marker attribute and value are the ones WriteValue writes for a null array or class
        // member, so such an element reads back as null.
        if (xelement == null || (xelement.Attribute((XName)StringResolver.Decode(344100665)) != null && xelement.Attribute((XName)StringResolver.Decode(344100665)).Value.ToLower() == StringResolver.Decode(344075166)))
        {
            return null;
        }
        // Arrays are created with one slot per child element, for example length 3 for three
        // children. Other types use their parameterless constructor.
        object instance = t.IsArray ? this.CreateInstance(t, new object[] { xelement.Elements().Count<XElement>() }) : this.CreateInstance(t, Array.Empty<object>());
        if (instance == null)
        {
            throw new InvalidValueException(StringResolver.Decode(344100647) + t.ToString() + StringResolver.Decode(344100632) + ParentNetname);
        }
        if (t.IsArray)
        {
            Type elementType = t.GetElementType();
            IList items = (IList)instance;
            int index = 0;
            // The children fill the array in document order. The index stays within bounds because
            // the array was sized from the same Elements() sequence.
            foreach (object item in this.EnumerateItems(xelement.Elements(), elementType, Name))
            {
                items[index] = item;
                index++;
            }
            return instance;
        }
        // Only List<T> itself is filled item by item here. Any other class type falls through and
        // is populated member by member from the element's attributes and children.
        if (TypeExtensions.IsConstructedGeneric(t) && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type type = TypeExtensions.GetFirstGenericArgument(t);
            IList items = (IList)instance;
            foreach (object item in this.EnumerateItems(xelement.Elements(), type, Name))
            {
                items.Add(item);
            }
            return instance;
        }
        this.PopulateMembers(xelement, instance, t);
        return instance;
    }

    /* Reads each element of a collection as an item of the given type */
    private IEnumerable<object> EnumerateItems(IEnumerable<XElement> Elements, Type TypeT, string Name)
    {
        using (IEnumerator<XElement> enumerator = Elements.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                XElement xelement = enumerator.Current;
                // Value types and strings are read as a value attribute on each item element, the
                // same attribute name WriteList writes. Other classes are built and populated
                // member by member.
                if (!TypeExtensions.IsClassType(TypeT) || TypeT == typeof(string))
                {
                    // DBNull is passed as the current value, since a list item has no existing
                    // value to keep.
                    yield return this.ReadMemberValue(TypeT, StringResolver.Decode(344110726), XmlObjectMapper.DbNullValue(), xelement, Name);
                }
                else
                {
                    object obj = this.CreateInstance(TypeT, Array.Empty<object>());
                    this.PopulateMembers(xelement, obj, TypeT);
                    yield return obj;
                }
            }
        }
        yield break;
    }

    /* Parses an enum value, accepting either its name or a form prefixed with its number */
    protected object ParseEnumValue(Type t, string value)
    {
        // The number-and-name form is recognised only when the separator appears after the first
        // character. It is then split at ':' into a number part and a name part.
        if (value.IndexOf(StringResolver.Decode(344094366)) > 0)
        {
            string[] parts = value.Split(new char[] { ':' });
            // A defined name is preferred over the number, so a renamed or renumbered member still
            // resolves by name. The number is used only when the name is unknown.
            if (Enum.IsDefined(t, parts[1]))
            {
                return Enum.Parse(t, parts[1], true);
            }
            return Enum.ToObject(t, int.Parse(parts[0]));
        }
        else
        {
            // Plain names are parsed case-insensitively. An unknown name makes Enum.Parse throw.
            return Enum.Parse(t, value, true);
        }
    }

    /* Returns the current value of a non-required data member in obj, otherwise the Null representative */
    protected object GetMemberValue(MemberInfo memberInfo, object obj)
    {
        // Members without DataMemberAttribute, or whose attribute has IsRequired set, report
        // DBNull. Only optional data members expose their current value, which ReadMemberValue
        // receives as a fallback.
        object value = XmlObjectMapper.DbNullValue();
        object[] customAttributes = memberInfo.GetCustomAttributes(typeof(DataMemberAttribute), true);
        for (int i = 0; i != customAttributes.Length; i++)
        {
            DataMemberAttribute dataMemberAttribute = (DataMemberAttribute)customAttributes[i];
            // If several attributes are found, the last non-required one decides, but each one
            // reads the same member.
            if (!dataMemberAttribute.IsRequired)
            {
                value = ((memberInfo is FieldInfo) ?
                    ((FieldInfo)memberInfo).GetValue(obj) :
                    ((PropertyInfo)memberInfo).GetValue(obj, null));
            }
        }
        return value;
    }

    /* Fills all fields and properties of the object from the XML node */
    public void PopulateObject(XElement XParametersNode, object Object)
    {
        // The members are taken from the runtime type of Object, not from a declared base type.
        this.PopulateMembers(XParametersNode, Object, Object.GetType());
    }

    /* Fills all public fields and writable properties of the object, as declared by fromType, from the XML node */
    public void PopulateMembers(XElement XParametersNode, object Object, Type fromType)
    {
        foreach (FieldInfo fieldInfo in TypeExtensions.GetPublicInstanceFields(fromType))
        {
            // Fields of one specific type, identified by full name, are skipped. WriteValue skips
            // the same type, so the two directions agree.
            if (fieldInfo.FieldType.FullName == StringResolver.Decode(344100702))
            {
                continue;
            }
            // Each field is read as its own attribute or child named exactly as the field, with
            // the field's current value offered as a fallback.
            fieldInfo.SetValue(Object, this.ReadMemberValue(fieldInfo.FieldType, fieldInfo.Name, this.GetMemberValue(fieldInfo, Object), XParametersNode, fromType.ToString()));
        }
        foreach (PropertyInfo propertyInfo in TypeExtensions.GetPublicInstanceProperties(fromType))
        {
            // Properties must be both readable and writable, because GetMemberValue reads the
            // current value before SetValue replaces it.
            if (propertyInfo.CanWrite && propertyInfo.CanRead && !(propertyInfo.PropertyType.FullName == StringResolver.Decode(344100702)))
            {
                propertyInfo.SetValue(Object, this.ReadMemberValue(propertyInfo.PropertyType, propertyInfo.Name, this.GetMemberValue(propertyInfo, Object), XParametersNode, fromType.ToString()), null);
            }
        }
    }

    /* Creates an object of type T and fills it from the XML node */
    public T ReadObject<T>(XElement XParametersNode) where T : new()
    {
        // CreateInstance is virtual, so a derived mapper can supply the object even though T is
        // constrained to new().
        T t = (T)this.CreateInstance(typeof(T), Array.Empty<object>());
        this.PopulateMembers(XParametersNode, t, typeof(T));
        return t;
    }

    /* Parses the stream and returns its root element */
    public static XElement LoadXml(Stream _input)
    {
        // The StreamReader detects the encoding from the stream. Because
        // XmlReaderSettings.CloseInput defaults to false, disposing the XmlReader below leaves the
        // stream open for the caller.
        return XmlObjectMapper.LoadXml(new StreamReader(_input));
    }

    /// <summary>
    /// Parses the whole document and returns its root element, with DTDs ignored, no external
    /// resolver, and character checking turned off.
    /// </summary>
    private static XElement LoadXml(TextReader reader)
    {
        XElement result;
        using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings
        {
            CheckCharacters = false,
            DtdProcessing = DtdProcessing.Ignore,
            XmlResolver = null
        }))
        {
            // XElement.Load reads the complete tree before the reader is disposed, so the result
            // does not depend on the reader afterwards.
            result = XElement.Load(xmlReader);
        }
        return result;
    }

    /* Returns an instance of a particular type */
    public virtual object CreateInstance(Type t, object[] args)
    {
        // For an array type, the single argument is taken as its length. ReadCollection relies on
        // this when it passes the child count.
        return Activator.CreateInstance(t, args);
    }

    /* Allows derived types to remap a type and value before it is written */
    public virtual void PrepareValue(ref Type type, ref object value)
    {
    }

    /* Writes a byte array to an attribute as base64 */
    protected virtual void WriteBytes(XElement XParent, string Name, byte[] Value)
    {
        // An empty array is written as the same marker string that ReadBytes maps back to a
        // zero-length array. Callers must pass a non-null array, since WriteValue handles null
        // itself.
        XParent.SetAttributeValue((XName)Name, (Value.Length == 0) ?
            StringResolver.Decode(344097017) :
            Convert.ToBase64String(Value));
    }

    /* Writes each item of an array or list as a child element */
    public bool WriteList(Type t, object list, XElement element, Type _partof)
    {
        object item = null;
        // Any type that is not an array is assumed to be generic, and its first type argument is
        // the item type.
        Type type = t.IsArray ? t.GetElementType() : TypeExtensions.GetFirstGenericArgument(t);
        IEnumerator enumerator = ((IList)list).GetEnumerator();
        using (enumerator as IDisposable)
        {
            while (enumerator.MoveNext())
            {
                item = enumerator.Current;
                // Class items, except string, DateTime and DateTimeOffset, become full child
                // elements. Everything else gets an empty item element holding the value in the
                // attribute that EnumerateItems reads back.
                if (TypeExtensions.IsClassType(type) && type != typeof(string) && type != typeof(DateTime) && type != typeof(DateTimeOffset))
                {
                    element.Add(this.ToElement(item, StringResolver.Decode(344100759)));
                }
                else
                {
                    XElement xelement = new XElement((XName)StringResolver.Decode(344100759));
                    element.Add(xelement);
                    this.WriteValue(type, StringResolver.Decode(344110726), item, xelement, _partof);
                }
            }
        }
        return true;
    }

    /* Writes a value with the given name, as an attribute or a child element depending on its type */
    public bool WriteValue(Type t, string Name, object Value, XElement element, Type _partof)
    {
        // False tells SerializeInto that nothing was written. This type is also skipped by
        // PopulateMembers, so it never round-trips.
        if (t.FullName == StringResolver.Decode(344100702))
        {
            return false;
        }
        if (t == typeof(object) && Value != null)
        {
            // Members declared as object are written using the runtime type of their value. A null
            // value keeps object and ends up as a null-marker child element.
            t = Value.GetType();
        }
        // The hook runs after the runtime type is resolved and can change both type and value
        // before the branches below choose a format.
        this.PrepareValue(ref t, ref Value);
        if (
            new List<Type>() {
                typeof(int),
                typeof(long),
                typeof(bool),
                typeof(string),
                typeof(uint),
                typeof(Guid),
                typeof(int?),
                typeof(long?),
                typeof(bool?),
                typeof(uint?),
                typeof(Float2),
                typeof(FloatVector3),
                typeof(Vector4),
                typeof(Float2?),
                typeof(FloatVector3?),
                typeof(Vector4?),
                typeof(Double2),
                typeof(Vector3D),
                typeof(Vector4D),
                typeof(Double2?),
                typeof(Vector3D?),
                typeof(Vector4D?),
                typeof(AngleMath)
            }.Contains(t)
        ) {

            // These types are written with ToString. A null value becomes an empty attribute,
            // which ReadBytes, ReadOptionalBool and RequireElement treat as absent.
            element.SetAttributeValue((XName)Name, (Value == null) ?
                string.Empty :
                Value.ToString());
        }
        else if (t == typeof(double) || t == typeof(double?))
        {
            // Doubles use the invariant culture so that ReadDouble, which also parses invariantly,
            // reads them back unchanged.
            element.SetAttributeValue((XName)Name, (Value == null) ?
                string.Empty :
                ((double)Value).ToString(CultureInfo.InvariantCulture));
        }
        else if (t == typeof(float) || t == typeof(float?))
        {
            element.SetAttributeValue((XName)Name, (Value == null) ?
                string.Empty :
                ((float)Value).ToString(CultureInfo.InvariantCulture));
        }
        else if (t == typeof(DateTime?) || t == typeof(DateTime))
        {
            // Elapsed milliseconds since the UTC epoch are truncated to a whole number. For
            // example, 1.9 ms past the epoch is written as 1, so sub-millisecond precision is
            // lost.
            element.SetAttributeValue((XName)Name, (Value == null) ?
                string.Empty :
                ((long)((DateTime)Value).Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString());
        }
        else if (TypeExtensions.IsEnumType(t))
        {
            // Enums are written as number, separator and name, the form ParseEnumValue splits back
            // apart.
            element.SetAttributeValue((XName)Name, ((int)Value).ToString() + StringResolver.Decode(344094366) + Value.ToString());
        }
        else if (t == typeof(byte[]))
        {
            if (Value == null)
            {
                // A null array becomes an empty string, which ReadBytes reads back as null,
                // distinct from the marker used for a zero-length array.
                element.SetAttributeValue((XName)Name, string.Empty);
            }
            else
            {
                this.WriteBytes(element, Name, (byte[])Value);
            }
        }
        else
        {
            if ((t.IsArray || TypeExtensions.IsClassType(t)) && Value == null)
            {
                XElement xelement = new XElement((XName)Name);
                // This child carries the marker that ReadCollection checks to return null, so a
                // null array or object round-trips as null, not as an empty instance.
                xelement.SetAttributeValue((XName)StringResolver.Decode(344100665), StringResolver.Decode(344075166));
                element.Add(xelement);
            }
            else if (!TypeExtensions.IsClassType(t))
            {
                // Value types that none of the branches above handle cannot be written, and the
                // message names the type and its declaring type.
                throw new Exception(StringResolver.Decode(344100737) + t.ToString() + StringResolver.Decode(344100632) + _partof.ToString());
            }
            else
            {
                bool writtenAsAttribute = false;
                if (this.writeNumericListsAsAttributes && (t.IsArray || (TypeExtensions.IsConstructedGeneric(t) && t.GetGenericTypeDefinition() == typeof(List<>))))
                {
                    Type type = t.IsArray ? t.GetElementType() : TypeExtensions.GetFirstGenericArgument(t);
                    string attributeText = null;
                    if (type == typeof(int))
                    {
                        // For example, an int list 1, 2, 3 is joined with a fixed separator into a
                        // single attribute instead of three child elements.
                        attributeText = ((Value == null) ?
                            string.Empty :
                            string.Join(StringResolver.Decode(344073742),
                                ((IList<int>)Value)
                                .Select((int number) => number.ToString(CultureInfo.InvariantCulture))));
                    }
                    else if (type == typeof(float))
                    {
                        attributeText = (Value == null) ?
                            string.Empty :
                            string.Join(StringResolver.Decode(344073742),
                                ((IList<float>)Value)
                                .Select((float number) => number.ToString(CultureInfo.InvariantCulture)));
                    }
                    else if (type == typeof(double))
                    {
                        attributeText = ((Value == null) ?
                            string.Empty :
                            string.Join(StringResolver.Decode(344073742),
                                ((IList<double>)Value)
                                .Select((double number) => number.ToString(CultureInfo.InvariantCulture))));
                    }
                    // Other item types leave attributeText null, so they fall back to one child
                    // element per item below.
                    if (attributeText != null)
                    {
                        writtenAsAttribute = true;
                        element.SetAttributeValue((XName)Name, attributeText);
                    }
                }
                if (!writtenAsAttribute)
                {
                    // ToElement recurses through SerializeInto, so nested objects and non-numeric
                    // lists become child elements named after the member.
                    element.Add(this.ToElement(Value, Name));
                }
            }
        }
        return true;
    }

    /* Transforms the object to an XML element with the given name */
    public XElement ToElement(object value, string name)
    {
        return this.SerializeInto(value, new XElement((XName)name));
    }

    /* Writes the members of the object into the element, creating one from the type name when none is given */
    public XElement SerializeInto(object value, XElement target)
    {
        if (target == null)
        {
            // With no wrapper given, the element is named after the type's short name with a fixed
            // substring removed.
            target = new XElement((XName)value.GetType().Name.Replace(StringResolver.Decode(344100779), string.Empty));
        }
        if (value.GetType().IsArray || TypeExtensions.IsConstructedGeneric(value.GetType()) && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
        {
            // Arrays and List<> are written as a sequence of item children directly under target,
            // with no member attributes.
            this.WriteList(value.GetType(), value, target, null);
        }
        else
        {
            bool wroteMember = false;
            foreach (PropertyInfo propertyInfo in TypeExtensions.GetPublicInstanceProperties(value.GetType()))
            {
                // Properties are written before fields. The order affects only the child element
                // sequence, since attributes are looked up by name when reading.
                if (propertyInfo.CanRead && this.WriteValue(propertyInfo.PropertyType, propertyInfo.Name, propertyInfo.GetValue(value, null), target, value.GetType()))
                {
                    wroteMember = true;
                }
            }
            foreach (FieldInfo fieldInfo in TypeExtensions.GetPublicInstanceFields(value.GetType()))
            {
                if (this.WriteValue(fieldInfo.FieldType, fieldInfo.Name, fieldInfo.GetValue(value), target, value.GetType()))
                {
                    wroteMember = true;
                }
            }
            if (!wroteMember)
            {
                // An object with no public writable content is treated as an error, not serialised
                // as an empty element.
                throw new Exception(StringResolver.Decode(344100819) + value.GetType().ToString());
            }
        }
        return target;
    }

    /* Serializes the object to an XML string, optionally wrapped in an element with the given label */
    public string ToXmlString(object value, string label)
    {
        // A blank label means SerializeInto names the root after the object's type instead of
        // wrapping it.
        XElement wrapper = (!string.IsNullOrWhiteSpace(label)) ? new XElement((XName)label) : null;
        XElement root = this.SerializeInto(value, wrapper);
        string result;
        using (StringWriter stringWriter = new StringWriter())
        {
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings
            {
                CheckCharacters = false
            };
            using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, xmlWriterSettings))
            {
                root.WriteTo(xmlWriter);
            }
            // The XmlWriter is disposed first, which flushes its output into the StringWriter
            // before the text is taken.
            result = stringWriter.ToString();
        }
        return result;
    }
}
