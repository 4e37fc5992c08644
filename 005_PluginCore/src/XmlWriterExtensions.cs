/*
 * Writes an element of the given name whose content comes from the callback.
 */
using System;
using System.Xml;

internal static class XmlWriterExtensions
{
    public static void WriteElement(this XmlWriter writer, string name, Action writeContent)
    {
        writer.WriteStartElement(name);
        writeContent();
        writer.WriteEndElement();
    }
}
