/*
 * Records, per integer key, a text description of an opening's solid when the solid matches a
 * pipe-like or box-like pattern of cylindrical and planar faces. Record tries the pipe pattern
 * first, then the box pattern, and each match yields one string per distinct cylinder origin
 * holding a transformed start point, end point and radius. A key whose solid fails to match, or
 * whose processing throws, is stored with a null list and skipped by later Record calls. Lookup
 * joins a key's strings with spaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

public sealed class FaceSignatureCache
{
    /// <summary>
    /// A missing key means nothing is recorded yet, a null list marks the key as non-parametric,
    /// and a non-null list holds one description string per cylinder group.
    /// </summary>
    private readonly Dictionary<int, List<string>> parametricOpenings = new Dictionary<int, List<string>>();
    private readonly XYZ transformOffset;
    /// <summary>
    /// Counts Record calls that threw; each such key is also evicted.
    /// </summary>
    public int failureCount = 0;

    public FaceSignatureCache(XYZ transformOffset)
    {
        // A null offset is treated as zero, so descriptions are only axis-swapped and converted to
        // metres.
        this.transformOffset = transformOffset ?? XYZ.Zero;
    }

    public void Record(int startOffsetFeet, Solid solid, Transform startTransform)
    {
        try
        {
            // Skip if we already know this opening isn't parametric
            if (parametricOpenings.TryGetValue(startOffsetFeet, out List<string> value) && value == null)
            {
                // Evicted keys are skipped, so once a key is non-parametric it stays that way.
                return;
            }

            // Try to determine parametric form
            List<string> parametricForm = DetermineParametricForm(solid, startTransform);

            if (parametricForm != null)
            {
                // This opening matches a known parametric form
                if (value == null)
                {
                    // value is also null when the key is absent, so a first match creates the
                    // entry; later matches append to the same list.
                    parametricOpenings[startOffsetFeet] = parametricForm;
                }
                else
                {
                    value.AddRange(parametricForm);
                }
            }
            else
            {
                // Not a known parametric form - mark as non-parametric
                Evict(startOffsetFeet);
            }
        }
        catch
        {
            // Any exception, including ones from face inspection, marks the key non-parametric.
            failureCount++;
            Evict(startOffsetFeet);
        }
    }

    public void Evict(int startOffsetFeet)
    {
        parametricOpenings[startOffsetFeet] = null;
    }

    public string Lookup(int startOffsetFeet)
    {
        if (parametricOpenings.TryGetValue(startOffsetFeet, out List<string> value) && value != null)
        {
            // An evicted or unknown key returns null.
            return string.Join(" ", value);
        }
        return null;
    }

    private List<string> DetermineParametricForm(Solid solid, Transform transform)
    {
        // Try to match to known parametric shapes
        List<string> rectangularPipe = TryMatchRectangularPipe(solid, transform);
        if (rectangularPipe != null)
        {
            return rectangularPipe;
        }
        List<string> rectangularBox = TryMatchRectangularBox(solid, transform);
        if (rectangularBox != null)
        {
            return rectangularBox;
        }

        return null;
    }

    private List<string> TryMatchRectangularPipe(Solid solid, Transform transform)
    {
        // Check for the specific pattern of a rectangular pipe:
        // - 7 faces (4 cylindrical + 3 planar)
        // - Cylindrical faces share their origins in 2 groups

        if (solid.Faces.Size != 7)
        {
            return null;
        }

        // The seven faces must split into four cylindrical and three planar faces; any other mix
        // rejects the solid.
        List<CylindricalFace> cylFaces = solid.Faces.OfType<CylindricalFace>().ToList();
        List<PlanarFace> planarFaces = solid.Faces.OfType<PlanarFace>().ToList();

        if (cylFaces.Count != 4 || planarFaces.Count != 3)
        {
            return null;
        }

        // Group faces with the same origin
        List<CylindricalFace> groups = new List<CylindricalFace>();
        foreach (CylindricalFace face in cylFaces)
        {
            // Keeps the first face seen for each origin, comparing with IsAlmostEqualTo; the pipe
            // pattern needs exactly two such origins.
            if (!groups.Any((CylindricalFace g) => g.Origin.IsAlmostEqualTo(face.Origin)))
            {
                groups.Add(face);
            }
        }

        if (groups.Count != 2)
        {
            return null;
        }

        // Generate parametric description
        return groups.Select(face => ProcessCylindricalFace(face, transform)).ToList();
    }

    private string ProcessCylindricalFace(CylindricalFace face, Transform transform)
    {
        BoundingBoxUV bb = face.GetBoundingBox();
        // The second coordinate of the face's UV bounding box min and max is used as the distance
        // along Axis for the two end points.
        double u = bb.Min[1];
        double v = bb.Max[1];
        XYZ startPoint = UnitConverter.FeetToMetres(transform.OfPoint(face.Origin + face.Axis * u));
        XYZ endPoint = UnitConverter.FeetToMetres(transform.OfPoint(face.Origin + face.Axis * v));
        double radius = UnitConverter.FeetToMetres(transform.OfVector(face.get_Radius(0)).GetLength());
        // Axes are rotated so the new X, Y, Z are the old Y, Z, X, then the offset is added: a
        // point (1, 2, 3) m with zero offset becomes (2, 3, 1).
        XYZ transformedPointStart = new XYZ(startPoint.Y, startPoint.Z, startPoint.X) + transformOffset;
        XYZ transformedPointEnd = new XYZ(endPoint.Y, endPoint.Z, endPoint.X) + transformOffset;
        // Seven invariant-culture numbers separated by spaces: start X Y Z, end X Y Z, radius, all
        // in metres after the conversions above.
        return string.Join(" ", new string[7]
        {
            transformedPointStart.X.ToString(System.Globalization.CultureInfo.InvariantCulture),
            transformedPointStart.Y.ToString(System.Globalization.CultureInfo.InvariantCulture),
            transformedPointStart.Z.ToString(System.Globalization.CultureInfo.InvariantCulture),
            transformedPointEnd.X.ToString(System.Globalization.CultureInfo.InvariantCulture),
            transformedPointEnd.Y.ToString(System.Globalization.CultureInfo.InvariantCulture),
            transformedPointEnd.Z.ToString(System.Globalization.CultureInfo.InvariantCulture),
            radius.ToString(System.Globalization.CultureInfo.InvariantCulture)
        });
    }

    private List<string> TryMatchRectangularBox(Solid solid, Transform transform)
    {
        List<XYZ> planarFaces = new List<XYZ>();
        List<CylindricalFace> cylindricalFaces = new List<CylindricalFace>();
        List<double> radii = new List<double>();
        try
        {
            foreach (Face face in solid.Faces)
            {
                try
                {
                    if (face is PlanarFace)
                    {
                        PlanarFace planarFace = face as PlanarFace;
                        planarFaces.Add(UnitConverter.FeetToMetres(transform.OfPoint(planarFace.Origin)));
                        continue;
                    }
                    CylindricalFace cylinderFace = face as CylindricalFace;
                    if (cylinderFace != null)
                    {
                        cylindricalFaces.Add(cylinderFace);
                        radii.Add(UnitConverter.FeetToMetres(transform.OfVector(cylinderFace.get_Radius(0))).GetLength());
                        continue;
                    }

                    // A face that is neither planar nor cylindrical rejects the solid, as does any
                    // exception while reading faces.
                    return null;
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

        // If we have exactly 2 distinct planar faces and cylindrical faces with consistent radius
        if (planarFaces.Count != 2 || planarFaces[0] == planarFaces[1])
        {
            return null;
        }

        const double epsilon = 0.00001;

        if (radii.Count == 0)
        {
            return null;
        }

        // Every radius must lie within epsilon of the first; radii 0.05 and 0.050000004 pass,
        // while 0.05 and 0.06 fail.
        bool radiusArePredictable = radii.Aggregate(true, (prev, next) => prev && Math.Abs(radii[0] - next) < epsilon);

        if (!radiusArePredictable)
        {
            return null;
        }

        // Create parametric description
        List<CylindricalFace> groups = new List<CylindricalFace>();
        foreach (CylindricalFace face in cylindricalFaces)
        {
            if (!groups.Any(g => g.Origin.IsAlmostEqualTo(face.Origin)))
            {
                groups.Add(face);
            }
        }

        // Unlike the pipe pattern, any number of distinct origins is accepted, so the list holds
        // one string per origin.
        return groups.Select(face => ProcessCylindricalFace(face, transform)).ToList();
    
    }
}
