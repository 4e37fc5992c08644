using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
internal sealed class BoundedRule : HashedFileElement {
	private readonly int count;
	private readonly int depth;
	private readonly double tolerance;
	/// <summary>
	/// The file name must end with the expected suffix. Count and depth must be at least 1, and
	/// tolerance must not be negative.
	/// </summary>
	public BoundedRule(string fileName, int count, int depth, double tolerance) : base(fileName) {
		if (!fileName.EndsWith(StringResolver.Decode(344142582))) {
			throw new ArgumentException(StringResolver.Decode(344142563));
		}
		if (count < 1) {
			throw new ArgumentException(string.Format(StringResolver.Decode(344142110), StringResolver.Decode(344142124), count));
		}
		if (depth < 1) {
			throw new ArgumentException(StringResolver.Decode(344142168));
		}
		if (tolerance < 0d) {
			throw new ArgumentException(StringResolver.Decode(344142181));
		}
		this.count = count;
		this.depth = depth;
		this.tolerance = tolerance;
	}
	public override string GetNodeName() {
		return StringResolver.Decode(344094255);
	}
	public override void AddChild(SceneNode child) {
		// Only AxisRotation children are accepted; ToXElement relies on this when it casts every
		// child.
		if (!(child is AxisRotation)) {
			throw new InvalidCastException(string.Format(StringResolver.Decode(344142223), StringResolver.Decode(344142292), typeof(AxisRotation), child.GetType().Name));
		}
		base.AddChild(child);
	}
	public override XElement ToXElement() {
		XElement element = base.ToXElement();
		element.SetAttributeValue(StringResolver.Decode(344094207), count);
		element.SetAttributeValue(StringResolver.Decode(344094187), depth);
		// The invariant culture keeps the decimal separator the same on every machine locale.
		element.SetAttributeValue(StringResolver.Decode(344093723), tolerance.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture));
		foreach (AxisRotation rotation in GetChildren().Cast<AxisRotation>()) {
			element.Add(rotation.ToXElement());
		}
		return element;
	}
}
