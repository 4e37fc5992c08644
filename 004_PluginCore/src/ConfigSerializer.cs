using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

/// <summary>
/// The service a bridge config file describes: the namespace the page calls it under, and whether
/// it is enabled.
/// </summary>
internal sealed class ServiceConfig
{
    public string Namespace;
    public bool Enabled;
}

/// <summary>
/// Writes one method of a service as a command item: its name, return type and parameters.
/// </summary>
internal sealed class XmlCommandItemsSerializer
{
    public XElement Serialize(MethodInfo method)
    {
        return new XElement("command",
            new XAttribute("name", method.Name),
            new XAttribute("returns", method.ReturnType.FullName),
            method.GetParameters().Select(parameter => new XElement("parameter",
                new XAttribute("name", parameter.Name),
                new XAttribute("type", parameter.ParameterType.FullName))));
    }
}

/// <summary>
/// Writes the bridge config file of a command module (methods the page calls) or of a client
/// service (functions .NET calls on the page).
/// </summary>
internal static class ConfigSerializer
{
    /// <summary>
    /// Starts from defaultContent (an empty root when blank), adds the service with one item per
    /// public method the type itself declares, and saves the document to the stream.
    /// </summary>
    public static void InstallAllCommandsFromAssembly(Stream stream, Type type, string defaultContent, ServiceConfig config, XmlCommandItemsSerializer serializer, bool commands)
    {
        XDocument document = string.IsNullOrWhiteSpace(defaultContent) ? new XDocument(new XElement("services")) : XDocument.Parse(defaultContent);
        XElement service = new XElement(commands ? "commands" : "clientService",
            new XAttribute("namespace", config.Namespace ?? string.Empty),
            new XAttribute("enabled", config.Enabled));
        foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(method => !method.IsSpecialName))
        {
            service.Add(serializer.Serialize(method));
        }
        document.Root.Add(service);
        document.Save(stream);
    }
}
