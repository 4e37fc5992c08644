using System.Globalization;
using System.Xml.Linq;

/// <summary>
/// A file node that carries a fixed width, height and scale, plus an optional extra XML fragment,
/// and adds them to the element the base class builds. Both XML methods write the same three
/// attributes and attach the fragment. Only ToXml writes Label, and only ToXmlWithValue renames the
/// attached fragment.
/// </summary>
internal sealed class DimensionedItem : FileNode
{
    private int _width;
    private int _height;
    private double _scale;
    private string _extraXml;
    public string Label;

    public DimensionedItem(string name, int width, int height, double scale, string extraXml = null) : base(name)
    {
        _width = width;
        _height = height;
        _scale = scale;
        _extraXml = extraXml;
    }

    public override string GetTagName()
    {
        return StringResolver.Decode(344094157);
    }

    public override string GetNodeName()
    {
        return StringResolver.Decode(344094255);
    }

    public override string GetTypedTagName()
    {
        return StringResolver.Decode(344066509);
    }

    public override XElement ToXml(Vector3D offset)
    {
        XElement element = base.ToXml(offset);
        element.SetAttributeValue(StringResolver.Decode(344094207), _width);
        element.SetAttributeValue(StringResolver.Decode(344094187), _height);
        // The scale is written with ten decimals in the invariant culture, so 0.5 becomes
        // "0.5000000000" with a dot on any machine locale.
        element.SetAttributeValue(StringResolver.Decode(344093723), _scale.ToString("F10", CultureInfo.InvariantCulture));
        if (_extraXml != null)
        {
            // _extraXml must hold one well-formed root element; XElement.Parse throws otherwise,
            // and the exception leaves ToXml uncaught.
            element.Add(XElement.Parse(_extraXml));
        }
        // Label is optional; a null, empty or whitespace-only label leaves the attribute out
        // entirely.
        if (!string.IsNullOrWhiteSpace(Label))
        {
            element.SetAttributeValue(StringResolver.Decode(344093709), Label);
        }
        return element;
    }

    public override XElement ToXmlWithValue(string value)
    {
        XElement element = base.ToXmlWithValue(value);
        element.SetAttributeValue(StringResolver.Decode(344094207), _width);
        element.SetAttributeValue(StringResolver.Decode(344094187), _height);
        element.SetAttributeValue(StringResolver.Decode(344093723), _scale.ToString("F10", CultureInfo.InvariantCulture));
        if (_extraXml != null)
        {
            XElement extra = XElement.Parse(_extraXml);
            // Only the root element's name changes; its attributes and children are kept as
            // parsed.
            extra.Name = StringResolver.Decode(344093735);
            element.Add(extra);
        }
        return element;
    }
}
