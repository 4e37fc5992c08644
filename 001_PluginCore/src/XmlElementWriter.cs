using System.Xml;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using System.Xml.Linq;

/// <summary>
///  Xml-specific class that takes the root element from an element source
///    and collects further elements below it in an XDocument
/// </summary>
internal sealed class XmlElementWriter : IMessageSink
{
    /// <summary>
    /// Holds the same root element that was added to the document, so elements appended here appear
    /// in the document returned by GetDocument.
    /// </summary>
    private XElement publishList;
    private readonly XDocument printScheduleXml =
        new XDocument(new XDeclaration("1.0", "utf-8", "yes"));

    public XmlElementWriter(ElementSource elementsProvider)
    {
        publishList = elementsProvider.ProvidePublishSchedule();
        // The root must be added before any AddPublishSchedule call, since appended elements hang
        // below it.
        GetDocument().Add(publishList);
    }

    // Returns the XDocument defined above
    public XDocument GetDocument()
    {
        return printScheduleXml;
    }

    public void AddPublishSchedule(ElementBase publishPlotScheduleObject)
    {
        publishList.Add(publishPlotScheduleObject.MatchOnAttributeOf());
    }

    public void Notify(string message)
    {
    }
}
