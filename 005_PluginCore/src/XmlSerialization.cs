/*
 * Converts objects derived from SerializableBase to XML strings and back with XmlSerializer. The
 * output has no XML declaration and no xsi/xsd namespace declarations. A null input becomes null
 * in both directions. Serialize uses the object's runtime type under T's root element name, and
 * Deserialize always builds a serializer for T.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

internal static class XmlSerialization<T> where T : SerializableBase
{
    public static string Serialize(T value)
    {
        if ((object)value == null)
        {
            return null;
        }
        // The runtime type is used so subclasses of T serialize their own fields, under T's root
        // element so that Deserialize reads them back.
        XmlTypeMapping root = new XmlReflectionImporter().ImportTypeMapping(typeof(T));
        XmlSerializer serializer = new XmlSerializer(value.GetType(), new XmlRootAttribute(root.ElementName) { Namespace = root.Namespace });
        XmlWriterSettings settings = new XmlWriterSettings()
        {
            OmitXmlDeclaration = true
        };
        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
        using (StringWriter stringWriter = new StringWriter())
        {
            using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, settings))
            {
                // The single empty prefix and namespace pair stops the serializer from adding its
                // default xsi and xsd namespace declarations to the root.
                namespaces.Add(string.Empty, string.Empty);
                serializer.Serialize(xmlWriter, value, namespaces);
                return stringWriter.ToString();
            }
        }
    }

    public static T Deserialize(string xml)
    {
        if (xml == null)
        {
            return default(T);
        }
        // A new serializer is built on every call, for T itself and not for any subclass.
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(xml))
        {
            return (T)serializer.Deserialize(reader);
        }
    }
}
