/*
 * Filters elements against a query box, keeping embedded blobs and arcs unconditionally and
 * flattening shape groups into their filtered members.
 */
using System.Collections.Generic;

internal static class ElementFilter2
{
    public static List<ElementReader> FilterByQuery(List<ElementReader> elements, BoundingBox2 query)
    {
        List<ElementReader> returnVal = new List<ElementReader>();

        foreach (ElementReader currentElement in elements)
        {
            if (currentElement is EmbeddedBlob)
            {
                returnVal.Add(currentElement);
                continue;
            }

            if (currentElement is ArcSegment)
            {
                returnVal.Add(currentElement);
                continue;
            }

            if (currentElement is ShapeGroup shapeGroup)
            {
                // A group is never added itself; its shapes are filtered recursively and added one
                // by one.
                List<ElementReader> filteredInner = FilterByQuery(shapeGroup.Shapes, query);
                returnVal.AddRange(filteredInner);
                continue;
            }

            // Other elements fill a fresh box through Attach and are kept when query.ghe returns
            // true for it.
            BoundingBox2 bounds = new BoundingBox2();
            currentElement.Attach(bounds);
            if (query.ghe(bounds))
            {
                returnVal.Add(currentElement);
            }
        }

        return returnVal;
    }

}
