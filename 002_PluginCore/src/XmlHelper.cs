using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Serialization in Xml is constantly required while doing BIM related
/// activities with any sense of continuity; generics are used for it.
/// </summary>
static class XmlHelper<T0> where T0 : ModelBase
{
    /// <summary>
    /// Does a direct In-Memory Serialization to a string that is not formatted,
    /// returning an XML string that is not declared;
    /// </summary>
    public static string Serialize(T0 file)
    {
        // If the targeted file is null, return null as per xmlserializer principal
        if (file == null)
            return null;

        // Target the runtime type of the passed in object, under T0's root element so that
        // Deserialize reads it back
        XmlTypeMapping root = new XmlReflectionImporter().ImportTypeMapping(typeof(T0));
        XmlSerializer mortal = new XmlSerializer(file.GetType(), new XmlRootAttribute(root.ElementName) { Namespace = root.Namespace });

        // Declare all xmls as not containing a header
        XmlWriterSettings zerk = new XmlWriterSettings { OmitXmlDeclaration = true };

        // Overridide the instance declared namespaces to be none by default
        XmlSerializerNamespaces eernamespace = new XmlSerializerNamespaces();

        // using IO, serialize the file to string
        using (StringWriter ray = new StringWriter())
        {
            // Output is written without an XML declaration, so the string can be embedded
            // directly.
            using (XmlWriter zer = XmlWriter.Create(ray, zerk))
            {
                // Add an empty prefix and namespace so no namespaces are applied
                eernamespace.Add(string.Empty, string.Empty);

                // Do the serialization to a string as Xml and return it
                mortal.Serialize(zer, file, eernamespace);
                // The string is read while the writer is still open inside the using block.
                return ray.ToString();
            }
        }
    }

    /// <summary>
    /// Converts an XML string to an instance of T0
    /// </summary>
    public static T0 Deserialize(string source)
    {
        // If null, there is nothing to deserialize
        if (source == null)
            return default(T0);

        // Target the file xml serializer using generics
        XmlSerializer mortal = new XmlSerializer(typeof(T0));

        // Using IO, deserialize the XML string to the targeted generic type
        using (StringReader ray = new StringReader(source))
        {
            // This builds its serializer from T0; Serialize writes a derived object under T0's
            // root element, so it reads back as a T0 and members only the derived type has are
            // skipped.
            var type = (T0)mortal.Deserialize(ray);
            return type;
        }
    }
}
