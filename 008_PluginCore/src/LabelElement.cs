using System.Runtime.CompilerServices;
using System.Xml.Linq;

internal sealed class LabelElement : ElementBase
{
    [SpecialName]
    public override string GetLabel()
    {
        return Strings.fbt(-144745505);
    }

    public override XElement ToXml()
    {
        return base.ToXml();
    }
}
