/*
 * Represents an XML node named PadY that carries a repeat count, a residual count and an interval,
 * each checked once in the constructor and then kept read-only. Children are limited to
 * RotationOperation so ToXElement can cast them. Serialisation adds the three values as attributes
 * to the base element, then appends each child's element.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

internal sealed class FileCacheEntry : FileReference
{
    private readonly int _repeatCount;

    private readonly int _residualCount;

    private readonly double _interval;

    public FileCacheEntry(string name, int repeatCount, int residualCount, double interval) : base(name)
    {
        // A name that does not end in Y is rejected before any count is checked.
        if (!name.EndsWith("Y"))
        {
            throw new ArgumentException("无效参数列名");
        }
        if (repeatCount < 1)
        {
            throw new ArgumentException($"{repeatCount}是无效的{"重复次数"}数值");
        }
        if (residualCount < 1)
        {
            throw new ArgumentException("残留次数数值范围限制在大于0");
        }
        // Zero passes this check, so only a negative interval throws.
        if (interval < 0.0)
        {
            throw new ArgumentException("间隔距离数值范围限制在为正数");
        }

        _repeatCount = repeatCount;
        _residualCount = residualCount;
        _interval = interval;
    }

    public override string GetNodeName()
    {
        return "PadY";
    }

    /// <summary>
    /// Only RotationOperation children are allowed. This keeps the Cast in ToXElement from failing on a
    /// wrong type.
    /// </summary>
    public override void AddChild(SceneNode node)
    {
        if (!(node is RotationOperation))
        {
            throw new InvalidCastException($"{"子节点"}不是指定的{typeof(RotationOperation)}而是" +
                                           $"{node.GetType().Name}");
        }

        base.AddChild(node);
    }

    public override XElement ToXElement()
    {
        var xelement = base.ToXElement();
        xelement.SetAttributeValue("RepeatCount", _repeatCount);
        xelement.SetAttributeValue("ResidualCount", _residualCount);
        // The round-trip format with the invariant culture writes a period as the decimal mark on
        // any locale and keeps the full double value.
        xelement.SetAttributeValue("Interval", _interval.ToString("R", CultureInfo.InvariantCulture));
        // Children are written in the order GetChildren returns them, after the attributes.
        foreach (var pattern in GetChildren().Cast<RotationOperation>())
        {
            xelement.Add(pattern.ToXElement());
        }
        return xelement;
    }
}
