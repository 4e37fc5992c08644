/*
 * Keeps, per integer id, a list of text signatures that describe cylindrical faces of Revit
 * solids, and joins them into one lookup key. RegisterSolid first tries a strict shape match:
 * seven faces, four cylindrical and three planar. If that fails, it tries a looser match: two
 * planar faces plus cylinders of equal radius. Both paths end in DescribeFace. A null dictionary
 * entry marks an id as invalidated; that id then ignores later registrations and yields no key.
 * Exceptions thrown during registration are counted in FailureCount instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using Autodesk.Revit.DB;

public sealed class CylinderPairIndex
{
    /// <summary>
    /// Incremented only in RegisterSolid's catch.
    /// </summary>
    public int FailureCount;
    /// <summary>
    /// Added to each end point after the axes are reordered, so it is expressed in the (Y, Z, X)
    /// frame; a null argument becomes zero.
    /// </summary>
    XYZ offset;
    /// <summary>
    /// A missing key means nothing is registered yet; a null value means the id is invalidated.
    /// </summary>
    Dictionary<int, List<string>> signatures = new Dictionary<int, List<string>>();
    public CylinderPairIndex(XYZ a)
    {
        this.offset = a != null ? a : XYZ.Zero;
    }
    public void RegisterSolid(int id, Solid solid, Transform transform)
    {
        List<string> built = null;
        try
        {
            // TryGetValue leaves existing null when the id is absent, so only an explicit null
            // entry stops here.
            if (this.signatures.TryGetValue(id, out var existing) && existing == null)
            {
                return;
            }
            built = this.BuildSignatures(solid, transform);
            if (built == null)
            {
                this.Invalidate(id);
                return;
            }
            // A non-null list means another solid for the same id, whose signatures are appended
            // so the key covers all of them.
            if (existing == null)
            {
                this.signatures.Add(id, built);
            }
            else
            {
                existing.AddRange(built);
            }
        }
        catch
        {
            // Any exception, including one from BuildSignatures, permanently invalidates the id.
            this.FailureCount++;
            this.Invalidate(id);
        }
    }
    public void Invalidate(int id)
    {
        // Overwrites any list with null, which RegisterSolid then treats as final for this id.
        this.signatures[id] = null;
    }
    public string LookupKey(int id)
    {
        if (this.signatures.TryGetValue(id, out var list) && list != null)
        {
            // Joined in registration order, so the same solids registered in another order give a
            // different key.
            return string.Join("|", list);
        }
        return null;
    }
    List<string> BuildSignatures(Solid solid, Transform transform)
    {
        var result = this.BuildFromSevenFaceSolid(solid, transform);
        if (result == null)
        {
            result = this.BuildFromCylinderFaces(solid, transform);
        }
        return result;
    }
    List<string> BuildFromSevenFaceSolid(Solid solid, Transform transform)
    {
        // Only this exact seven-face layout is handled here; anything else falls through to the
        // looser path.
        if (solid.Faces.Size != 7)
        {
            return null;
        }
        var cylinders = solid.Faces.OfType<CylindricalFace>().ToList();
        var planes = solid.Faces.OfType<PlanarFace>().ToList();
        if (cylinders.Count != 4 || planes.Count != 3)
        {
            return null;
        }
        // Cylindrical faces that share an origin collapse to one, so the four faces must reduce to
        // exactly two distinct origins.
        var distinct = new List<CylindricalFace>();
        foreach (var cylinder in cylinders)
        {
            if (!distinct.Any(other => other.Origin.IsAlmostEqualTo(cylinder.Origin)))
            {
                distinct.Add(cylinder);
            }
        }
        if (distinct.Count != 2)
        {
            return null;
        }
        return distinct.Select(face => this.DescribeFace(face, transform)).ToList();
    }
    string DescribeFace(CylindricalFace face, Transform transform)
    {
        // V (index 1) of the UV box is the extent along the axis, so origin + axis * V gives the
        // two end points.
        BoundingBoxUV box = face.GetBoundingBox();
        double start = box.Min[1];
        double end = box.Max[1];
        XYZ startPoint = UnitConversion.FeetToMeters(transform.OfPoint(face.Origin + face.Axis * start));
        XYZ endPoint = UnitConversion.FeetToMeters(transform.OfPoint(face.Origin + face.Axis * end));
        double radius = UnitConversion.FeetToMeters(transform.OfVector(face.get_Radius(0)).GetLength());
        // Coordinates are reordered to (Y, Z, X) before the offset is added: a point (1, 2, 3)
        // becomes (2, 3, 1) + offset.
        var first = new XYZ(startPoint.Y, startPoint.Z, startPoint.X) + this.offset;
        var second = new XYZ(endPoint.Y, endPoint.Z, endPoint.X) + this.offset;
        // Invariant culture keeps '.' as the decimal separator, so keys match across locales; the
        // seven values are both end points, then the radius.
        return string.Join(",", new string[] { first.X.ToString(CultureInfo.InvariantCulture), first.Y.ToString(CultureInfo.InvariantCulture), first.Z.ToString(CultureInfo.InvariantCulture), second.X.ToString(CultureInfo.InvariantCulture), second.Y.ToString(CultureInfo.InvariantCulture), second.Z.ToString(CultureInfo.InvariantCulture), radius.ToString(CultureInfo.InvariantCulture) });
    }
    List<string> BuildFromCylinderFaces(Solid solid, Transform transform)
    {
        var planeOrigins = new List<XYZ>();
        var radii = new List<double>();
        var cylinders = new List<CylindricalFace>();
        try
        {
            foreach (Face face in solid.Faces)
            {
                try
                {
                    var planar = face as PlanarFace;
                    if (planar != null)
                    {
                        planeOrigins.Add(UnitConversion.FeetToMeters(transform.OfPoint(planar.Origin)));
                        continue;
                    }
                    var cylinder = face as CylindricalFace;
                    if (cylinder != null)
                    {
                        cylinders.Add(cylinder);
                        radii.Add(UnitConversion.FeetToMeters(transform.OfVector(cylinder.get_Radius(0))).GetLength());
                    }
                    else
                    {
                        // A face that is neither planar nor cylindrical rejects the whole solid.
                        return null;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        catch (Exception)
        {
            return null;
        }
        // Exactly two planar faces are required.
        if (planeOrigins.Count != 2 || planeOrigins[0] == planeOrigins[1])
        {
            return null;
        }
        double tolerance = 0.00001;
        // Every radius must lie within 1e-5 of the first: 0.05 and 0.050000001 pass, 0.05 and 0.06
        // fail; a solid with no cylinders is also rejected.
        if (radii.Count == 0 || !radii.Aggregate(true, (matches, radius) => matches && Math.Abs(radii[0] - radius) < tolerance))
        {
            return null;
        }
        // Unlike the seven-face path, the count of distinct origins is not checked, so the result
        // may hold one or more signatures.
        var distinct = new List<CylindricalFace>();
        foreach (var cylinder in cylinders)
        {
            if (!distinct.Any(other => other.Origin.IsAlmostEqualTo(cylinder.Origin)))
            {
                distinct.Add(cylinder);
            }
        }
        string FormatFaceSignature(CylindricalFace face)
        {
            return this.DescribeFace(face, transform);
        }
        return distinct.Select(FormatFaceSignature).ToList();
    }
}
