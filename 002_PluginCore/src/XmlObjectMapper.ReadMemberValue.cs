using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

public partial class XmlObjectMapper
{
    /* Reads the member with the given name and type from the XML node: the counterpart of WriteValue. A member whose
       current value is given (not the Null representative) is optional and keeps that value when the XML lacks it. */
    public object ReadMemberValue(Type t, string Name, object defaultValue, XElement XParent, string ParentNetname)
    {
        bool optional = !ReferenceEquals(defaultValue, XmlObjectMapper.DbNullValue());
        if (optional && XParent.Attribute((XName)Name) == null && XParent.Element((XName)Name) == null)
        {
            return defaultValue;
        }
        Type underlying = Nullable.GetUnderlyingType(t);
        if (underlying != null)
        {
            // An empty attribute, the text WriteValue gives a null, reads back as null; so does a
            // date of 0, the count NullableValueConverter writes for a null date (ReadUnixDateTime).
            XAttribute attribute = XmlObjectMapper.GetAttributeNode(XParent, Name, true);
            if (attribute.Value == string.Empty
                || ((underlying == typeof(DateTime) || underlying == typeof(DateTimeOffset)) && this.ReadUnixDateTime(XParent, Name, null) == null))
            {
                return null;
            }
            return this.ConvertValue(t, this.ReadMemberValue(underlying, Name, XmlObjectMapper.DbNullValue(), XParent, ParentNetname));
        }
        object value;
        if (t == typeof(string))
        {
            value = this.ReadElementValue(XParent, Name);
        }
        else if (t == typeof(int))
        {
            value = this.ReadInt32(XParent, Name, null);
        }
        else if (t == typeof(long))
        {
            value = this.ReadInt64(XParent, Name, null);
        }
        else if (t == typeof(uint))
        {
            value = this.ReadUInt32(XParent, Name, null);
        }
        else if (t == typeof(bool))
        {
            value = this.ReadBool(XParent, Name, null);
        }
        else if (t == typeof(double))
        {
            value = this.ReadDouble(XParent, Name, null);
        }
        else if (t == typeof(float))
        {
            value = (float)this.ReadDouble(XParent, Name, null);
        }
        else if (t == typeof(Guid))
        {
            value = this.ParseAttribute(XParent, Name, Guid.Parse);
        }
        else if (t == typeof(DateTime))
        {
            value = this.ReadRequiredDateTime(XParent, Name);
        }
        else if (t == typeof(DateTimeOffset))
        {
            value = new DateTimeOffset(this.ReadRequiredDateTime(XParent, Name));
        }
        else if (TypeExtensions.IsEnumType(t))
        {
            value = this.ParseEnumValue(t, this.ReadElementValue(XParent, Name));
        }
        else if (t == typeof(byte[]))
        {
            value = this.ReadBytes(XParent, Name, null);
        }
        else if (t == typeof(Stream))
        {
            value = this.ReadStream(XParent, Name, null);
        }
        else if (t == typeof(Float2))
        {
            value = this.ParseAttribute(XParent, Name, Float2.Parse);
        }
        else if (t == typeof(FloatVector3))
        {
            value = this.ParseAttribute(XParent, Name, FloatVector3.Parse);
        }
        else if (t == typeof(Double2))
        {
            value = this.ParseAttribute(XParent, Name, Double2.Parse);
        }
        else if (t == typeof(Vector3D))
        {
            value = this.ParseAttribute(XParent, Name, Vector3D.Parse);
        }
        else if (t == typeof(Vector4D))
        {
            value = this.ParseAttribute(XParent, Name, Vector4D.Parse);
        }
        else if (this.IsNumericListAttribute(t, XParent, Name))
        {
            value = this.ReadNumericList(t, XParent, Name);
        }
        else if (TypeExtensions.IsClassType(t))
        {
            value = this.ReadCollection(t, Name, XParent, ParentNetname, optional);
        }
        else
        {
            throw new Exception(StringResolver.Decode(344100737) + t.ToString() + StringResolver.Decode(344100632) + ParentNetname);
        }
        return this.ConvertValue(t, value);
    }

    /* Lists and arrays of int, float and double are written as one attribute of space-separated numbers */
    private bool IsNumericListAttribute(Type t, XElement XParent, string Name)
    {
        if (!(t.IsArray || (TypeExtensions.IsConstructedGeneric(t) && t.GetGenericTypeDefinition() == typeof(List<>))))
        {
            return false;
        }
        Type type = t.IsArray ? t.GetElementType() : TypeExtensions.GetFirstGenericArgument(t);
        return (type == typeof(int) || type == typeof(float) || type == typeof(double)) && XParent.Attribute((XName)Name) != null;
    }

    private object ReadNumericList(Type t, XElement XParent, string Name)
    {
        Type type = t.IsArray ? t.GetElementType() : TypeExtensions.GetFirstGenericArgument(t);
        string text = this.ReadElementValue(XParent, Name);
        if (type == typeof(int))
        {
            return XmlObjectMapper.ParseList<int>(text, (string s, CultureInfo c) => int.Parse(s, c), t.IsArray);
        }
        if (type == typeof(float))
        {
            return XmlObjectMapper.ParseList<float>(text, (string s, CultureInfo c) => float.Parse(s, c), t.IsArray);
        }
        return XmlObjectMapper.ParseList<double>(text, (string s, CultureInfo c) => double.Parse(s, c), t.IsArray);
    }
}
