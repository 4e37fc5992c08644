using System.IO;
using System.Xml;
using System.Xml.Serialization;

internal static class XmlSerialization<T> where T : SerializableModel
{
	public static string Serialize(T obj)
	{
		if (obj == null)
		{
			return null;
		}

		// Uses the runtime type rather than T, so a derived model is written with its own members
		// too, under T's root element so that Deserialize reads it back.
		XmlTypeMapping root = new XmlReflectionImporter().ImportTypeMapping(typeof(T));
		XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType(), new XmlRootAttribute(root.ElementName) { Namespace = root.Namespace });
		XmlWriterSettings settings = new XmlWriterSettings
		{
			OmitXmlDeclaration = true
		};

		XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
		using (StringWriter textWriter = new StringWriter())
		{
			using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
			{
				// An empty prefix mapped to an empty namespace keeps the xsi and xsd namespace
				// declarations off the root element.
				namespaces.Add(string.Empty, string.Empty);

				xmlSerializer.Serialize(xmlWriter, obj, namespaces);
				return textWriter.ToString();
			}
		}
	}

	public static T Deserialize(string xml)
	{
		T result = default(T);

		// Null input returns null instead of throwing; malformed XML still throws from
		// Deserialize.
		if (xml == null)
		{
			return default(T);
		}

		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringReader reader = new StringReader(xml))
		{
			T r = (T)serializer.Deserialize(reader);
			result = r;
		}

		return result;
	}
}
