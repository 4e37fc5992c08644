/*
 * Holds an image's vertex bytes with its placement, projects Revit points into a child plane's UV
 * coordinates, and writes itself to XML. The constructor passes the geometry to the base type and
 * keeps the vertex bytes. ToXElement then has every child serialize itself against those same
 * bytes and the parent.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using PluginCore.Upload.RPC.Models;
using PluginCore.RPC;

public sealed class EmbeddedImage : gn
{
    public readonly byte[] data;

    public string name;

    public Autodesk.Revit.DB.BoundingBoxUV boundingBox;

    public List<SheetCatalog.ElementWrapper> children = new List<SheetCatalog.ElementWrapper>();

    public EmbeddedImage(string id, string name, Autodesk.Revit.DB.BoundingBoxUV boundingBoxUV, Autodesk.Revit.DB.XYZ normal, Autodesk.Revit.DB.XYZ rightRef, Autodesk.Revit.DB.XYZ upRef, double? radius, byte[] vertexData, string spatialAssignment)
        : base(id, name, boundingBoxUV, normal, rightRef, upRef, radius)
    {
        data = vertexData;
        // The name field receives spatialAssignment, while the name argument only reaches the base
        // constructor.
        this.name = spatialAssignment;
        hre = ResourceDecoder.GetString(1125803529);
        hqz = true;
    }

    public Vector2D2 ProjectToUV(Autodesk.Revit.DB.XYZ point, SheetCatalog.ElementWrapper plane)
    {
        Autodesk.Revit.DB.XYZ xYZ = RevitUnits.FeetToMeters(point);
        // Axes are reordered so the converted X, Y, Z become Y, Z, X before projection.
        xYZ = new Autodesk.Revit.DB.XYZ(xYZ.Y, xYZ.Z, xYZ.X);
        xYZ -= plane.lho;
        // Dividing by the squared axis length gives u in units of that axis: offset (4,0,0) on lhp
        // (2,0,0) yields 8/4 = 2.
        double u = plane.lhp.DotProduct(xYZ) / plane.lhp.DotProduct(plane.lhp);
        double v = plane.lhq.DotProduct(xYZ) / plane.lhq.DotProduct(plane.lhq);
        return new Vector2D2(u, v);
    }

    public override XElement ToXElement(Vector3D parent)
    {
        XElement xElement = base.ToXElement(parent);
        xElement.SetAttributeValue(ResourceDecoder.GetString(1125803581), ResourceDecoder.GetString(1125803565));
        xElement.SetAttributeValue(ResourceDecoder.GetString(1125803986), dv.cdn(name, ResourceDecoder.GetString(1125790307)));
        foreach (SheetCatalog.ElementWrapper current in children)
        {
            xElement.Add(current.lhs(data, parent));
        }
        return xElement;
    }
}
