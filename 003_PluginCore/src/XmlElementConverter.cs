/*
 * Names itself through the base converter and stores two optional flags. Vector3 values use the
 * base conversion, and ElementName returns a resource string.
 */
using System.Xml.Linq;

// ReSharper disable ArrangeThisQualifier

internal sealed class XmlElementConverter : BaseElementConverter {
  private readonly bool firstFlag;
  private readonly bool secondFlag;

  public XmlElementConverter(string name, bool firstFlag = false, bool secondFlag = false) : base(name) {
    this.firstFlag = firstFlag;
    this.secondFlag = secondFlag;
  }

  public override XElement ToXml(Vector3 value) {
    return base.ToXml(value);
  }

  public override string ElementName() {
    return ResourceStrings.jym(259079223);
  }
}
