/*
 * Serializes a package element, adding two integers and a factor as attributes plus optional child
 * XML as a nested element. ToXml and ToXmlNamed write the same three attributes under the same
 * keys. They differ in that ToXmlNamed renames the child element and does not write Comment.
 */
using System.Globalization;
using System.Xml.Linq;

internal sealed class XmlSettingsElement : UPackage
{
    private int _firstValue;
    private int _secondValue;
    private double _factor;
    private string _childXml;
    public string Comment;

    public XmlSettingsElement(string allName, int firstValue, int secondValue, double factor, string childXml = null) 
        : base(allName)
    {
        _firstValue = firstValue;
        _secondValue = secondValue;
        _factor = factor;
        _childXml = childXml;
    }

    public override string GetElementName() => ResourceDecoder.GetString(1125801991);
    public override string GetSchemaName() => ResourceDecoder.GetString(1125803001);
    public override string GetDisplayName() => ResourceDecoder.GetString(1125784585);

    public override XElement ToXml(Vector3D options)
    {
        XElement element = base.ToXml(options);
        element.SetAttributeValue(ResourceDecoder.GetString(1125801993), _firstValue);
        element.SetAttributeValue(ResourceDecoder.GetString(1125802045), _secondValue);
        // The factor is formatted with the invariant culture so its decimal separator does not
        // depend on the machine's locale.
        element.SetAttributeValue(ResourceDecoder.GetString(1125802029), _factor.ToString(ResourceDecoder.GetString(1125806566), CultureInfo.InvariantCulture));
        if (_childXml != null)
        {
            // The child XML is parsed on every call, so malformed text throws an XmlException
            // here, at serialization time, not in the constructor.
            element.Add(XElement.Parse(_childXml));
        }
        if (!string.IsNullOrWhiteSpace(Comment))
        {
            element.SetAttributeValue(ResourceDecoder.GetString(1125802439), Comment);
        }
        return element;
    }

    public override XElement ToXmlNamed(string Wire)
    {
        XElement element = base.ToXmlNamed(Wire);
        element.SetAttributeValue(ResourceDecoder.GetString(1125801993), _firstValue);
        element.SetAttributeValue(ResourceDecoder.GetString(1125802045), _secondValue);
        element.SetAttributeValue(ResourceDecoder.GetString(1125802029), _factor.ToString(ResourceDecoder.GetString(1125806566), CultureInfo.InvariantCulture));
        if (_childXml != null)
        {
            XElement child = XElement.Parse(_childXml);
            // The parsed child's element name is replaced, so the name in the stored XML does not
            // appear in this output.
            child.Name = ResourceDecoder.GetString(1125802481);
            element.Add(child);
        }
        return element;
    }
}
