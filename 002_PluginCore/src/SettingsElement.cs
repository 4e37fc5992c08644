/*
 * Project item that carries two integers, a floating factor, an optional XML fragment and an
 * optional label, and writes them onto the XML built by the ProjectItem base. Element, root and
 * category names come from StringResolver. ToXml and ToRootXml set the same three attributes; they
 * differ in how the fragment is attached and in whether Label is written.
 */
using System.Globalization;
using System.Xml.Linq;

internal sealed class SettingsElement : ProjectItem
{
    private int _firstNumber;
    private int _secondNumber;
    private double _factor;
    private string _innerXml;
    public string Label;

    public SettingsElement(string name, int firstNumber, int secondNumber, double factor, string innerXml = null) : base(name)
    {
        _firstNumber = firstNumber;
        _secondNumber = secondNumber;
        _factor = factor;
        _innerXml = innerXml;
    }

    public override string GetElementName()
    {
        return StringResolver.Decode(344094157);
    }

    public override string GetRootName()
    {
        return StringResolver.Decode(344094255);
    }

    public override string GetCategoryName()
    {
        return StringResolver.Decode(344066509);
    }

    public override XElement ToXml(Vector3D vector)
    {
        XElement element = base.ToXml(vector);
        element.SetAttributeValue(StringResolver.Decode(344094207), _firstNumber);
        element.SetAttributeValue(StringResolver.Decode(344094187), _secondNumber);
        // Formatted with the invariant culture so the decimal separator stays '.' whatever the
        // current culture; the format string itself comes from StringResolver.
        element.SetAttributeValue(StringResolver.Decode(344093723), _factor.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture));
        if (_innerXml != null)
        {
            // The fragment is parsed on every call, so each returned element gets its own copy;
            // malformed text makes XElement.Parse throw.
            element.Add(XElement.Parse(_innerXml));
        }
        if (!string.IsNullOrWhiteSpace(Label))
        {
            element.SetAttributeValue(StringResolver.Decode(344093709), Label);
        }
        return element;
    }

    public override XElement ToRootXml(string name)
    {
        XElement element = base.ToRootXml(name);
        element.SetAttributeValue(StringResolver.Decode(344094207), _firstNumber);
        element.SetAttributeValue(StringResolver.Decode(344094187), _secondNumber);
        element.SetAttributeValue(StringResolver.Decode(344093723), _factor.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture));
        if (_innerXml != null)
        {
            XElement inner = XElement.Parse(_innerXml);
            // Unlike ToXml, the parsed fragment is renamed before it is added, and Label is never
            // written here.
            inner.Name = StringResolver.Decode(344093735);
            element.Add(inner);
        }
        return element;
    }
}
