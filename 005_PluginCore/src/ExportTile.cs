using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public sealed class ExportTile :
    ExportResult
{
    public readonly byte[] Payload;

    public string Label;

    public BoundingBoxUV Bounds;

    public List<ViewInfoSource.ElementHolder> Elements = new List<ViewInfoSource.ElementHolder>();

    public ExportTile(string name, string id, BoundingBoxUV bounds, XYZ origin, XYZ rightDirection, XYZ upDirection, double? scale, byte[] payload, string label) : base(name, id, bounds, origin, rightDirection, upDirection, scale)
    {
        Payload = payload;
        Label = label;
        klg = StringTable.cxg(-417520575);
        klb = true;
    }

    /// <summary>
    /// Converts a model point in feet to metres, reorders the axes to (Y, Z, X), moves it relative
    /// to the holder's bmy, then projects it onto bmz and bna. Dividing by each axis's squared
    /// length gives coordinates in units of those axes, so they need not be unit vectors.
    /// </summary>
    public Double2 ToUv(XYZ point, ViewInfoSource.ElementHolder holder)
    {
        XYZ e = UnitConverter.FeetToMetres(point);
        e = new XYZ(e.Y, e.Z, e.X);
        e -= holder.bmy;
        return new Double2(holder.bmz.DotProduct(e) / holder.bmz.DotProduct(holder.bmz), holder.bna.DotProduct(e) / holder.bna.DotProduct(holder.bna));
    }

    public override XElement ToXml(Point3D offset)
    {
        XElement element = base.ToXml(offset);
        element.SetAttributeValue((XName)StringTable.cxg(-417520555), (object)StringTable.cxg(-417520219));
        element.SetAttributeValue((XName)StringTable.cxg(-417520194), (object)TextSanitizer.ApplyReplacements(Label, StringTable.cxg(-417501159)));
        // Each holder writes its own child element, and all of them share the tile's Payload and
        // the same offset.
        foreach (ViewInfoSource.ElementHolder holder in Elements)
        {
            element.Add((object)holder.bnc(Payload, offset));
        }
        return element;
    }
}
