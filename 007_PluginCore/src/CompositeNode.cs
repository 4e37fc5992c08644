/*
 * A scene node that accepts only ConfigEntry children with distinct descriptions and is written to
 * XML only when it has children.
 */
using System;
using System.Linq;
using System.Xml.Linq;

internal sealed class CompositeNode : SceneNode
{
		public override string GetNodeName()
			=> FilterChildTypes.Param;

		public sealed override void AddChild(SceneNode clipFilterItem)
		{
			ConfigEntry entry = clipFilterItem as ConfigEntry;
			// A non-ConfigEntry child is rejected with a message naming its actual type, so the
			// Cast below never meets another type added through this method.
			if (entry == null)
				throw new InvalidCastException($"{nameof(clipFilterItem)} is not {typeof(ConfigEntry)}: it is {clipFilterItem.GetType().Name}");
            if (GetChildren().Cast<ConfigEntry>().Any(a => a.GetDescription() == entry.GetDescription()))
	            throw new ArgumentException("New list item contains one or more duplicate items");

            base.AddChild(entry);
		}

		public override XElement ToXElement()
		{
			// An empty node yields null rather than an empty element, so callers must expect a
			// null result.
			if (!GetChildren().Any())
                return null;

	        XElement ret = base.ToXElement();

	        foreach (ConfigEntry child in GetChildren().Cast<ConfigEntry>())
		        ret.Add(child.ToXElement());

	        return ret;
		}
}
