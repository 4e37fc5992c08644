using System.Xml.Linq;

/// <summary>
/// Adds only a display name; the XML form is the base one unchanged.
/// </summary>
internal sealed class ReportElement : ExportFormatterBase
{
    public override string GetDisplayName()
    {
        return ResourceDecoder.GetString(1125796215);
    }

    public override XElement ToXElement()
    {
        return base.ToXElement();
    }
}
