/*
 * Maps .NET objects to and from XML trees by reflection. Reading starts at LoadXml and goes
 * through ReadObject or FillObject, which walk an object's fields and read-write properties and
 * hand each one to lso along with a fallback value from GetMemberValue. The attribute getters
 * parse single attributes and raise MissingValueException or ValueFormatException, naming a dotted
 * element path. Writing runs from SerializeToString through PopulateElement into WriteValue:
 * simple values become attributes, types accepted by TypeHelpers.ijj become child elements, and
 * collections become repeated item children or space-separated number text. DateTimes are stored
 * as Unix milliseconds, enums as "number:name" and byte arrays as Base64, with "NoData" marking an
 * empty array. CreateInstance, ResolveType, TransformValue, ReadBytes, ReadStream and WriteBytes
 * are virtual hooks that a subclass may override.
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

public partial class XmlValueSerializer
{
    /// <summary>
    /// When true, WriteValue writes an array or List&lt;T&gt; of int, float or double as one
    /// space-separated attribute instead of item children; ParseList splits text of that form.
    /// </summary>
    private readonly bool writeNumberListsAsText = true;
    /// <summary>
    /// The xsi:nil attribute name in the XML Schema instance namespace. WriteValue sets it to
    /// "true" on a null array or object, and ReadComplexValue reads it back as null, comparing
    /// case-insensitively.
    /// </summary>
    private static readonly XName NilName = XNamespace.Get(System.Xml.Schema.XmlSchema.InstanceNamespace) + "nil";
    /// <summary>
    /// DBNull.Value serves as the "no fallback" marker: GetMemberValue returns it for members
    /// without an optional DataMember attribute, and ReadItems passes it to lso.
    /// </summary>
    public static object DbNullValue()
    {
        return DBNull.Value;
    }
    /// <summary>
    /// Returns the named child element. When there is no such child but an attribute of that name
    /// exists with an empty value, it returns null even if mustExist is set, so an empty attribute
    /// counts as an explicit null. Otherwise a missing child throws MissingValueException only when
    /// mustExist is true.
    /// </summary>
    public XElement GetRequiredElement(XElement ele, string elementName, bool mustExist)
    {
        XElement xElement = ele.Element(elementName);
        if (xElement == null && ele.Attribute(elementName) != null && ele.Attribute(elementName).Value == string.Empty)
        {
            return null;
        }
        if (mustExist && xElement == null)
        {
            throw new MissingValueException(GetElementPath(ele, elementName) + " is missing, but required! If this is a use case, please contact support@vendor.example");
        }
        return xElement;
    }
    /// <summary>
    /// A missing attribute gives defaultValue; a present but empty attribute gives the empty
    /// string, not the default.
    /// </summary>
    public string GetAttributeOrDefault(XElement ele, string name, string defaultValue)
    {
        XAttribute xAttribute = FindAttribute(ele, name, false);
        if (xAttribute == null)
        {
            return defaultValue;
        }
        return xAttribute.Value;
    }
    public string GetAttributeValue(XElement ele, string name)
    {
        return FindAttribute(ele, name, true).Value;
    }
    /// <summary>
    /// A null defaultValue makes the attribute required, so FindAttribute throws
    /// MissingValueException when it is absent. A given default is formatted to text and parsed
    /// back. Only FormatException is wrapped; an OverflowException from long.Parse passes through
    /// unchanged.
    /// </summary>
    public long GetLongAttribute(XElement ele, string name, long? defaultValue)
    {
        long result = defaultValue.GetValueOrDefault();
        try
        {
            string value = ((!defaultValue.HasValue) ? GetAttributeValue(ele, name) : GetAttributeOrDefault(ele, name, result.ToString()));
            return long.Parse(value);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(GetElementPath(ele, name) + " has invalid integer format:" + ex.Message);
        }
    }
    public int GetIntAttribute(XElement ele, string name, int? defaultValue)
    {
        int result = defaultValue.GetValueOrDefault();
        try
        {
            string value = ((!defaultValue.HasValue) ? GetAttributeValue(ele, name) : GetAttributeOrDefault(ele, name, result.ToString()));
            return int.Parse(value);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(GetElementPath(ele, name) + " has invalid integer format:" + ex.Message);
        }
    }
    /// <summary>
    /// Reads an attribute exactly as GetLongAttribute does, with the same default and error
    /// handling.
    /// </summary>
    public long GetLongValue(XElement ele, string name, long? defaultValue)
    {
        long result = defaultValue.GetValueOrDefault();
        try
        {
            string value = ((!defaultValue.HasValue) ? GetAttributeValue(ele, name) : GetAttributeOrDefault(ele, name, result.ToString()));
            return long.Parse(value);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(GetElementPath(ele, name) + " has invalid integer format:" + ex.Message);
        }
    }
    /// <summary>
    /// The attribute is required, and only positive numbers survive: "5" gives 5, while "0" or "-3"
    /// give null.
    /// </summary>
    public int? GetNullableInt(XElement ele, string name)
    {
        try
        {
            int num = int.Parse(GetAttributeValue(ele, name));
            return (num > 0) ? num : ((int?)null);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(GetElementPath(ele, name) + " has invalid integer format:" + ex.Message);
        }
    }
    /// <summary>
    /// A negative number such as "-1" makes uint.Parse throw OverflowException, which is not
    /// wrapped; only FormatException becomes ValueFormatException.
    /// </summary>
    public uint GetUIntAttribute(XElement ele, string name, uint? defaultValue)
    {
        uint result = defaultValue.GetValueOrDefault();
        try
        {
            string value = ((!defaultValue.HasValue) ? GetAttributeValue(ele, name) : GetAttributeOrDefault(ele, name, result.ToString()));
            return uint.Parse(value);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(GetElementPath(ele, name) + " has invalid unsigned integer format:" + ex.Message);
        }
    }
    /// <summary>
    /// A missing attribute returns defaultValue unchanged. A present attribute is parsed as
    /// milliseconds since the Unix epoch in UTC, so "86400000" yields one day after the epoch, and
    /// "0" yields null. An empty value fails long.Parse and surfaces as ValueFormatException.
    /// </summary>
    public DateTime? GetUnixTimeAttribute(XElement ele, string name, DateTime? defaultValue)
    {
        if (FindAttribute(ele, name, false) == null)
        {
            return defaultValue;
        }
        long num = GetLongAttribute(ele, name, null);
        if (num == 0L)
        {
            return null;
        }
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(num);
    }
    /// <summary>
    /// Both a missing attribute and the value 0 produce null from GetUnixTimeAttribute, so both
    /// throw here.
    /// </summary>
    public DateTime GetRequiredDateTime(XElement ele, string name)
    {
        DateTime? value = GetUnixTimeAttribute(ele, name, null);
        if (!value.HasValue)
        {
            throw new ValueFormatException(GetElementPath(ele, name) + " is required. Plese contact support developer@vendor.example.");
        }
        return value.Value;
    }
    /// <summary>
    /// The default is formatted with the invariant culture, so parsing it back with the invariant
    /// culture round-trips: 0.5 becomes "0.5" and then 0.5 again.
    /// </summary>
    public double GetDoubleAttribute(XElement ele, string name, double? defaultValue)
    {
        double result = defaultValue.GetValueOrDefault();
        try
        {
            string s = ((!defaultValue.HasValue) ? GetAttributeValue(ele, name) : GetAttributeOrDefault(ele, name, result.ToString(CultureInfo.InvariantCulture)));
            return double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(GetElementPath(ele, name) + " has invalid double format:" + ex.Message);
        }
    }
    /// <summary>
    /// The attribute is required. The text "NaN" parses to NaN under the invariant culture and is
    /// returned as null, which lets a NaN value mark a missing number.
    /// </summary>
    public double? GetNullableDouble(XElement ele, string name)
    {
        try
        {
            double num = double.Parse(GetAttributeValue(ele, name), System.Globalization.CultureInfo.InvariantCulture);
            return (!double.IsNaN(num)) ? num : ((double?)null);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(GetElementPath(ele, name) + " has invalid double format:" + ex.Message);
        }
    }
    /// <summary>
    /// An empty attribute gives null, but a missing one still throws MissingValueException through
    /// GetAttributeValue.
    /// </summary>
    public bool? GetNullableBool(XElement ele, string name)
    {
        if (string.IsNullOrEmpty(GetAttributeValue(ele, name)))
        {
            return null;
        }
        return GetBoolAttribute(ele, name, null);
    }
    /// <summary>
    /// Accepts "true", "false", "1" and "0" in any letter case. A default is formatted by bool
    /// ToString as "True" or "False", which the ToLower call brings into range.
    /// </summary>
    public bool GetBoolAttribute(XElement ele, string name, bool? defaultValue)
    {
        string value = ((!defaultValue.HasValue) ? GetAttributeValue(ele, name) : GetAttributeOrDefault(ele, name, defaultValue.ToString()));
        switch (value?.ToLower())
        {
            case "true":
            case "1":
                return true;
            case "false":
            case "0":
                return false;
            default:
                throw new ValueFormatException(GetElementPath(ele, name) + " must have either \"true\" or \"false\" as value");
        }
    }
    /// <summary>
    /// Goes through ParseEnum, so both a plain name and the "number:name" form that WriteValue
    /// emits are accepted.
    /// </summary>
    public T GetEnumValue<T>(XElement ele, string name)
    {
        string value = GetAttributeValue(ele, name);
        return (T)ParseEnum(typeof(T), value);
    }
    /// <summary>
    /// The attribute is required only when no default is given. An empty value gives null, "NoData"
    /// gives an empty array to match WriteBytes, and anything else is decoded as Base64. Any
    /// decoding exception becomes ValueFormatException.
    /// </summary>
    public virtual byte[] ReadBytes(XElement ele, string name, byte[] defaultValue)
    {
        XAttribute xAttribute = FindAttribute(ele, name, defaultValue == null);
        if (xAttribute == null)
        {
            return defaultValue;
        }
        try
        {
            if (xAttribute.Value == string.Empty)
            {
                return null;
            }
            if (xAttribute.Value == "NoData")
            {
                return new byte[0];
            }
            return Convert.FromBase64String(xAttribute.Value);
        }
        catch (Exception ex)
        {
            throw new ValueFormatException(GetElementPath(ele, name) + " has invalid double format:" + ex.Message);
        }
    }
    /// <summary>
    /// Wraps the decoded bytes in a new MemoryStream. A "NoData" attribute gives an empty stream
    /// rather than the default, because ReadBytes returns an empty array, not null.
    /// </summary>
    public virtual Stream ReadStream(XElement ele, string name, Stream defaultValue)
    {
        // Without a stream default the attribute must exist; with one, a missing or empty
        // attribute gives the default.
        byte[] array = (defaultValue != null && FindAttribute(ele, name, false) == null) ? null : ReadBytes(ele, name, null);
        if (array == null)
        {
            return defaultValue;
        }
        return new MemoryStream(array);
    }
    /// <summary>
    /// Reads a required attribute through a caller-supplied parser. Any exception the parser
    /// throws, not only FormatException, is wrapped in ValueFormatException.
    /// </summary>
    private T ParseAttribute<T>(XElement ele, string name, Func<string, T> parser)
    {
        try
        {
            return parser(GetAttributeValue(ele, name));
        }
        catch (Exception ex)
        {
            throw new ValueFormatException(GetElementPath(ele, name) + " has invalid double format:" + ex.Message);
        }
    }
    /// <summary>
    /// Prefixes the names of ele and its ancestors but leaves out the root, which has no parent.
    /// For &lt;Doc&gt;&lt;Part&gt;&lt;Size/&gt;&lt;/Part&gt;&lt;/Doc&gt; with ele = Size and name
    /// "Width", the text grows to "Size.Width", then "Part.Size.Width", and stops at Doc.
    /// </summary>
    protected static string GetElementPath(XElement ele, string name)
    {
        string text = name;
        while (ele.Parent != null)
        {
            text = ele.Name?.ToString() + "." + text;
            ele = ele.Parent;
        }
        return text;
    }
    /// <summary>
    /// When mustExist is true and the attribute is absent, the exception message is just the dotted
    /// path.
    /// </summary>
    protected static XAttribute FindAttribute(XElement ele, string name, bool mustExist)
    {
        XAttribute xAttribute = ele.Attribute(name);
        if (mustExist && xAttribute == null)
        {
            throw new MissingValueException(GetElementPath(ele, name));
        }
        return xAttribute;
    }
    /// <summary>
    /// The base version returns obj unchanged.
    /// </summary>
    public virtual object TransformValue(Type type, object obj)
    {
        return obj;
    }
    /// <summary>
    /// The match is by exact type, so only the nullable forms listed here count; plain bool or int
    /// return false.
    /// </summary>
    protected bool IsNullableSimpleType(Type typeOfObject)
    {
        List<Type> source = new List<Type>
                {
                    typeof(bool?),
                    typeof(int?),
                    typeof(uint?),
                    typeof(long?),
                    typeof(ulong?),
                    typeof(double?),
                    typeof(float?),
                    typeof(DateTime?),
                    typeof(DateTimeOffset?),
                    typeof(Float2?),
                    typeof(Float3?),
                    typeof(rp?),
                    typeof(Double2?),
                    typeof(Point3D?),
                    typeof(MeasurementPlane?)
                };
        return source.Contains(typeOfObject);
    }
    /// <summary>
    /// Splits on single spaces and parses each item with the invariant culture, so "1 2 3" with an
    /// int parser gives 1, 2 and 3. Null or whitespace text gives an empty result, and two adjacent
    /// spaces hand an empty string to itemParser. useArray chooses a T[] over a List&lt;T&gt;.
    /// </summary>
    private static IList<T> ParseList<T>(string str, Func<string, CultureInfo, T> itemParser, bool useArray)
    {
        IEnumerable<T> source = ((!string.IsNullOrWhiteSpace(str)) ? str.Split(new char[1]
        {
            ' '
        }).Select((string s) => itemParser(s, CultureInfo.InvariantCulture)) : new List<T>());
        if (!useArray)
        {
            return source.ToList();
        }
        return source.ToArray();
    }
    /// <summary>
    /// The child element is required unless optional is set. A missing optional child, or one
    /// marked nil="true", yields null before anything is constructed.
    /// </summary>
    private object ReadComplexValue(Type type, string name, XElement ele, string parentName, bool optional)
    {
        XElement xElement = GetRequiredElement(ele, name, !optional);
        if (xElement == null || (xElement.Attribute(NilName) != null && xElement.Attribute(NilName).Value.ToLower() == "true"))
        {
            return null;
        }
        // An array is sized from the child element count, so three <item> children create a
        // length-3 array that the loop below fills by index; every other type gets the
        // parameterless constructor.
        object obj = (type.IsArray ? CreateInstance(type, new object[] { xElement.Elements().Count() }) : CreateInstance(type, new object[0]));
        // Activator does not return null here, but an overridden CreateInstance may; parentName
        // then names the owner in the message.
        if (obj == null)
        {
            throw new ValueFormatException("Cannot create: " + type.ToString() + " given " + parentName);
        }
        if (type.IsArray)
        {
            Type elementType = type.GetElementType();
            IList list = (IList)obj;
            int num = 0;
            foreach (object item in ReadItems(xElement.Elements(), elementType, name))
            {
                list[num] = item;
                num++;
            }
        }
        else if (TypeHelpers.ijk(type) && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type genericArguments = TypeHelpers.ijo(type);
            IList list2 = (IList)obj;
            foreach (object item2 in ReadItems(xElement.Elements(), genericArguments, name))
            {
                list2.Add(item2);
            }
        }
        else
        {
            FillObjectOfType(xElement, obj, type);
        }
        return obj;
    }
    /// <summary>
    /// Yields lazily, so parse errors appear only when the caller enumerates. Elements whose type
    /// passes TypeHelpers.ijj, other than string, are built and filled from the element itself. Any
    /// other type is read through lso from the element's "value" attribute, which is the &lt;item
    /// value="..."/&gt; shape that WriteList writes.
    /// </summary>
    private IEnumerable<object> ReadItems(IEnumerable<XElement> elements, Type elementType, string rootName)
    {
        foreach (XElement element in elements)
        {
            if (TypeHelpers.ijj(elementType) && elementType != typeof(string))
            {
                object item = CreateInstance(elementType, new object[0]);
                FillObjectOfType(element, item, elementType);
                yield return item;
            }
            else
            {
                yield return lso(elementType, "value", DbNullValue(), element, rootName);
            }
        }
    }
    /// <summary>
    /// For "2:Blue" the name is used when it is defined exactly as written, and is then parsed
    /// ignoring case. Otherwise the number is used, so "2:Renamed" still gives the member whose
    /// value is 2. Text without a colon after its first character is parsed as a name, ignoring
    /// case.
    /// </summary>
    protected object ParseEnum(Type type, string val)
    {
        if (val.IndexOf(":") > 0)
        {
            string[] array = val.Split(new char[1]
            {
                    ':'
            });
            if (Enum.IsDefined(type, array[1]))
            {
                return Enum.Parse(type, array[1], true);
            }
            return Enum.ToObject(type, int.Parse(array[0]));
        }
        return Enum.Parse(type, val, true);
    }
    /// <summary>
    /// Returns the member's current value only when it has at least one DataMember attribute with
    /// IsRequired false; otherwise it returns DBNull. The result is given to lso as the member's
    /// fallback.
    /// </summary>
    protected object GetMemberValue(MemberInfo mi, object instance)
    {
        object result = DbNullValue();
        foreach (object customAttribute in mi.GetCustomAttributes(typeof(DataMemberAttribute), inherit: true))
        {
            if (!((DataMemberAttribute)customAttribute).IsRequired)
            {
                result = ((!(mi is FieldInfo)) ? ((PropertyInfo)mi).GetValue(instance, null) : ((FieldInfo)mi).GetValue(instance));
            }
        }
        return result;
    }
    public void FillObject(XElement ele, object obj)
    {
        FillObjectOfType(ele, obj, obj.GetType());
    }
    /// <summary>
    /// Fields come first, then properties that can be both read and written. Members declared as
    /// object are skipped on both passes. typeHint.ToString() is passed to lso as the parent name.
    /// </summary>
    public void FillObjectOfType(XElement ele, object obj, Type typeHint)
    {
        foreach (FieldInfo field in TypeHelpers.ijq(typeHint))
        {
            if (!(field.FieldType.FullName == "System.Object"))
            {
                field.SetValue(obj, lso(field.FieldType, field.Name, GetMemberValue(field, obj), ele, typeHint.ToString()));
            }
        }
        foreach (PropertyInfo prop in TypeHelpers.ijp(typeHint))
        {
            if (prop.CanWrite && prop.CanRead && !(prop.PropertyType.FullName == "System.Object"))
            {
                prop.SetValue(obj, lso(prop.PropertyType, prop.Name, GetMemberValue(prop, obj), ele, typeHint.ToString()), null);
            }
        }
    }
    /// <summary>
    /// Builds the object through the virtual CreateInstance rather than new T(), so an override
    /// also applies here.
    /// </summary>
    public T ReadObject<T>(XElement ele) where T : new()
    {
        T val = (T)CreateInstance(typeof(T), new object[0]);
        FillObjectOfType(ele, val, typeof(T));
        return val;
    }
    public static XElement LoadXml(Stream stream)
    {
        return LoadXml(new StreamReader(stream));
    }
    /// <summary>
    /// DTDs are ignored and no XmlResolver is set, so no external resources are fetched.
    /// CheckCharacters is off to match the writer in SerializeToString. The XmlReader is disposed,
    /// but CloseInput defaults to false, so the caller's stream stays open.
    /// </summary>
    private static XElement LoadXml(TextReader tr)
    {
        XmlReaderSettings settings = new XmlReaderSettings
        {
            CheckCharacters = false,
            DtdProcessing = DtdProcessing.Ignore,
            XmlResolver = null
        };
        using (XmlReader xmlReader = XmlReader.Create(tr, settings))
        {
            return XElement.Load(xmlReader);
        }
    }
    /// <summary>
    /// parameter is forwarded to the constructor that matches it; an empty array selects the
    /// parameterless one.
    /// </summary>
    public virtual object CreateInstance(Type t, object[] parameter)
    {
        return Activator.CreateInstance(t, parameter);
    }
    /// <summary>
    /// Called by WriteValue before it dispatches on the type, so an override can replace both the
    /// type and the value that are written.
    /// </summary>
    public virtual void ResolveType(ref Type type, ref object input)
    {
    }
    /// <summary>
    /// An empty array is written as "NoData" so that ReadBytes can tell it apart from null, which
    /// WriteValue writes as an empty attribute.
    /// </summary>
    protected virtual void WriteBytes(XElement ele, string name, byte[] input)
    {
        ele.SetAttributeValue(name, (input.Length == 0) ? "NoData" : Convert.ToBase64String(input));
    }
    /// <summary>
    /// The element type comes from the array or from TypeHelpers.ijo. An item whose type passes
    /// TypeHelpers.ijj, other than string, DateTime or DateTimeOffset, becomes a full &lt;item&gt;
    /// element. Any other item becomes &lt;item value="..."/&gt;. An empty collection adds nothing,
    /// and the result is always true.
    /// </summary>
    public bool WriteList(Type type, object collection, XElement ele, Type typeHint)
    {
        object obj = null;
        Type type2 = (type.IsArray ? type.GetElementType() : TypeHelpers.ijo(type));
        foreach (object item in (IList)collection)
        {
            obj = item;
            if (TypeHelpers.ijj(type2) && type2 != typeof(string) && type2 != typeof(DateTime) && type2 != typeof(DateTimeOffset))
            {
                ele.Add(ToElement(obj, "item"));
                continue;
            }
            XElement xElement = new XElement("item");
            ele.Add(xElement);
            WriteValue(type2, "value", obj, xElement, typeHint);
        }
        return true;
    }

    /// <summary>
    /// Returns false only for members declared as object, and PopulateElement counts the true
    /// results to detect a type with nothing to write.
    /// </summary>
    public bool WriteValue(Type type, string name, object value, XElement ele, Type typeHint)
    {
        if (type.FullName == "System.Object")
        {
            return false;
        }
        if (type == typeof(object) && value != null)
        {
            type = value.GetType();
        }
        ResolveType(ref type, ref value);
        // These types are written with their own ToString, and a null value becomes an empty
        // attribute. double and float are handled below with the invariant culture.
        if (new List<Type>
                {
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
                    typeof(Float3),
                    typeof(rp),
                    typeof(Float2?),
                    typeof(Float3?),
                    typeof(rp?),
                    typeof(Double2),
                    typeof(Point3D),
                    typeof(MeasurementPlane),
                    typeof(Double2?),
                    typeof(Point3D?),
                    typeof(MeasurementPlane?),
                    typeof(PointMath)
                }.Contains(type))
        {
            ele.SetAttributeValue(name, (value == null) ? string.Empty : value.ToString());
        }
        else if (type == typeof(double) || type == typeof(double?))
        {
            ele.SetAttributeValue(name, (value != null) ? ((double)value).ToString(CultureInfo.InvariantCulture) : string.Empty);
        }
        else if (type == typeof(float) || type == typeof(float?))
        {
            ele.SetAttributeValue(name, (value != null) ? ((float)value).ToString(CultureInfo.InvariantCulture) : string.Empty);
        }
        else if (type == typeof(DateTime?) || type == typeof(DateTime))
        {
            // The value is written as whole milliseconds since the epoch, truncated toward zero;
            // Subtract ignores DateTimeKind. One day after the epoch gives "86400000", and earlier
            // times give negative numbers.
            ele.SetAttributeValue(name, (value != null) ? ((long)(((DateTime)value).Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))).TotalMilliseconds).ToString() : string.Empty);
        }
        else if (TypeHelpers.ijl(type))
        {
            // An enum is written as number then name, for example "2:Blue", which ParseEnum reads
            // back even if the name later changes.
            ele.SetAttributeValue(name, (int)value + ":" + value);
        }
        else if (type == typeof(byte[]))
        {
            if (value == null)
            {
                ele.SetAttributeValue(name, string.Empty);
            }
            else
            {
                WriteBytes(ele, name, (byte[])value);
            }
        }
        else
        {
            // A null array or object becomes an empty child element carrying nil="true" rather
            // than an attribute.
            if ((type.IsArray || TypeHelpers.ijj(type)) && value == null)
            {
                XElement xElement = new XElement(name);
                xElement.SetAttributeValue(NilName, "true");
                ele.Add(xElement);
                return true;
            }

            if (TypeHelpers.ijj(type))
            {
                bool flag = false;
                // For example, a double[] holding 1.5 and 2.0 becomes "1.5 2". Other element types
                // leave text null and fall through to ToElement.
                if (writeNumberListsAsText && (type.IsArray || (TypeHelpers.ijk(type) && type.GetGenericTypeDefinition() == typeof(List<>))))
                {
                    Type type2 = (type.IsArray ? type.GetElementType() : TypeHelpers.ijo(type));
                    string text = null;
                    if (type2 == typeof(int))
                    {
                        // The cast works for both int[] and List<int>, since both implement
                        // IList<int>.
                        text = (value == null) ? string.Empty : string.Join(" ", ((IList<int>)value).Select((int x) => x.ToString(CultureInfo.InvariantCulture)));
                    }
                    else if (type2 == typeof(float))
                    {
                        text = (value == null) ? string.Empty : string.Join(" ", ((IList<float>)value).Select((float x) => x.ToString(CultureInfo.InvariantCulture)));
                    }
                    else if (type2 == typeof(double))
                    {
                        text = (value == null) ? string.Empty : string.Join(" ", ((IList<double>)value).Select((double x) => x.ToString(CultureInfo.InvariantCulture)));
                    }
                    if (text != null)
                    {
                        flag = true;
                        ele.SetAttributeValue(name, text);
                    }
                }
                if (!flag)
                {
                    ele.Add(ToElement(value, name));
                }
            }
            else
            {
                // Types that match no branch above cannot be written; typeHint names the owning
                // type in the message.
                throw new Exception("Cannot serialize type: " + type.ToString() + " given " + typeHint.ToString());
            }
        }
        return true;
    }
    public XElement ToElement(object input, string name)
    {
        return PopulateElement(input, new XElement(name));
    }
    /// <summary>
    /// When ele is null, the element is named after the runtime type with "_subpart" removed.
    /// Arrays and List&lt;&gt; go to WriteList with a null type hint. Any other object writes its
    /// readable properties, then its fields. It throws "Empty type" when no member was written, for
    /// example when a class has no members or only object-typed members.
    /// </summary>
    public XElement PopulateElement(object input, XElement ele)
    {
        if (ele == null)
        {
            ele = new XElement(input.GetType().Name.Replace("_subpart", string.Empty));
        }
        Type type = input.GetType();
        if (type.IsArray || (TypeHelpers.ijk(type) && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            WriteList(type, input, ele, null);
        }
        else
        {
            bool flag = false;
            foreach (PropertyInfo propertyInfo in TypeHelpers.ijp(input.GetType()))
            {
                if (propertyInfo.CanRead && WriteValue(propertyInfo.PropertyType, propertyInfo.Name, propertyInfo.GetValue(input, null), ele, input.GetType()))
                {
                    flag = true;
                }
            }
            foreach (FieldInfo fieldInfo in TypeHelpers.ijq(input.GetType()))
            {
                if (WriteValue(fieldInfo.FieldType, fieldInfo.Name, fieldInfo.GetValue(input), ele, input.GetType()))
                {
                    flag = true;
                }
            }
            if (!flag)
            {
                throw new Exception("Empty type: " + input.GetType().ToString());
            }
        }
        return ele;
    }
    /// <summary>
    /// A blank name passes null to PopulateElement, so the root element is named after the input's
    /// type. CheckCharacters is off so the output matches what LoadXml accepts.
    /// </summary>
    public string SerializeToString(object input, string name)
    {
        XElement ele = ((!string.IsNullOrWhiteSpace(name)) ? new XElement(name) : null);
        XElement xElement = PopulateElement(input, ele);
        using (StringWriter stringWriter = new StringWriter())
        {
            XmlWriterSettings settings = new XmlWriterSettings
            {
                CheckCharacters = false
            };
            using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, settings))
            {
                xElement.WriteTo(xmlWriter);
            }
            return stringWriter.ToString();
        }
    }
}
