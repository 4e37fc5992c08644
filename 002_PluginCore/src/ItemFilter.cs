/*
 * Collects the sheet elements that fall in a 2D region, descending into node groups so their
 * children are returned flat in place of the group itself.
 */
using System.Collections.Generic;

internal static class ItemFilter
{
	public static List<SheetElement> Filter(List<SheetElement> elements, Bounds2D bounds)
	{
		List<SheetElement> list = new List<SheetElement>();
		foreach (SheetElement element in elements)
		{
			if (element is FileAttachment)
			{
				list.Add(element);
			}
			else if (element is TriangleShape)
			{
				list.Add(element);
			}
			else if (element is NodeGroup)
			{
				list.AddRange(ItemFilter.Filter((element as NodeGroup).Children, bounds));
			}
			else
			{
				// Attachments and triangle shapes are kept above regardless of bounds; other
				// elements are kept only when the bounds they contribute to a fresh box intersect
				// the region.
				Bounds2D box = new Bounds2D();
				element.ContributeBounds(box);
				if (bounds.Intersects(box))
				{
					list.Add(element);
				}
			}
		}
		return list;
	}
}
