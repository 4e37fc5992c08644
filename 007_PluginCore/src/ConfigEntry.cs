/*
 * Holds a named entry with a substitute family name and an em size, rejects bad values in the
 * constructor, and writes all three as attributes on the element the base node builds.
 */
using System;
using System.Xml.Linq;

internal sealed class ConfigEntry : SceneNode
{
    private readonly string name;
    private readonly double emSize;
    private string substituteFamilyName;

    public ConfigEntry(string name, string substituteFamilyName, double emSize)
    {
        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentException(ResourceDecoder.GetString(1125852237));
        if (string.IsNullOrWhiteSpace(substituteFamilyName))
            throw new ArgumentException(ResourceDecoder.GetString(1125852182));
        // Only NaN and the two infinities are refused, so zero and negative sizes are accepted.
        if (double.IsNaN(emSize) || double.IsPositiveInfinity(emSize) || double.IsNegativeInfinity(emSize))
            throw new ArgumentException(string.Format(ResourceDecoder.GetString(1125852223), (object)ResourceDecoder.GetString(1125784714), (object)emSize));
        this.name = name;
        this.SetDescription(substituteFamilyName);
        this.emSize = emSize;
    }

    public override string GetNodeName() => ResourceDecoder.GetString(1125785033);

    public string GetDescription() => this.substituteFamilyName;

    private void SetDescription(string value) => this.substituteFamilyName = value;

    public override XElement ToXElement()
    {
        // Starting from the base element keeps whatever the base node writes; SetAttributeValue
        // then adds these three attributes or replaces any of the same name.
        XElement element = base.ToXElement();
        element.SetAttributeValue((XName)ResourceDecoder.GetString(1125785830), (object)this.name);
        element.SetAttributeValue((XName)ResourceDecoder.GetString(1125784580), (object)this.GetDescription());
        element.SetAttributeValue((XName)ResourceDecoder.GetString(1125784714), (object)this.emSize);
        return element;
    }
}
