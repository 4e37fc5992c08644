using System.Runtime.CompilerServices;
using System.Xml.Linq;

internal sealed class TitleElement : ElementBase
{
    [SpecialName]
    public override string GetLabel()
    {
        return Strings.fbt(-144817825);
    }

    public override XElement ToXml()
    {
        return base.ToXml();
    }
}
