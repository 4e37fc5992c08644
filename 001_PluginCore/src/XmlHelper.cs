using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// T is restricted to XmlRecord; Serialize uses the runtime type so derived fields are written.
/// </summary>
internal static class XmlHelper<T> where T : XmlRecord
{
    public static string Serialize(T inputObject)
    {
        // Null in gives null out; an empty string still reaches the serializer and throws.
        if (null == inputObject)
        {
            return null;
        }
        // The root element is T's, so that Deserialize reads a derived object back.
        XmlTypeMapping root = new XmlReflectionImporter().ImportTypeMapping(typeof(T));
        XmlSerializer xmlSerializer = new XmlSerializer(inputObject.GetType(), new XmlRootAttribute(root.ElementName) { Namespace = root.Namespace });

        var setting = new XmlWriterSettings
        {
            OmitXmlDeclaration = true
        };

        // Adding the empty prefix and namespace suppresses the default xsi and xsd declarations on
        // the root element.
        XmlSerializerNamespaces xmlSerializerNamespaces = new XmlSerializerNamespaces();
        using (StringWriter stringWriter = new StringWriter(new StringBuilder()))
        {
            using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, setting))
            {
                xmlSerializerNamespaces.Add(String.Empty, String.Empty);
                xmlSerializer.Serialize(xmlWriter, inputObject, xmlSerializerNamespaces);
                // Read inside the writer's using block, so the result depends on the writer having
                // flushed its output by this point.
                return stringWriter.ToString();
            }
        }
    }

    public static T Deserialize(string inputString)
    {
        // Deserializes as typeof(T), so a derived object written by Serialize comes back as a T
        // without the members only the derived type has.
        if (null == inputString) return default(T);
        var xmlSerializer = new XmlSerializer(typeof(T));
        using (StringReader stringReader = new StringReader(inputString))
        {
            return (T)xmlSerializer.Deserialize(stringReader);
        }
    }
}
