using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

/// <summary>
/// Cung cấp thông tin phục vụ tính toán chạm trùng phần tử Revit.
/// </summary>
public sealed class CylinderPairCache
{
    /// <summary>
    /// Số lần tính toán bị lỗi.
    /// </summary>
    public int ErrorCount;

    /// <summary>
    /// Điểm trọng tâm chung của vùng khảo sát tính toán GOs.
    /// </summary>
    private XYZ submissionRegionCenterPoint;
    /// <summary>
    /// Thông tin về các GO đã tính toán.
    /// </summary>
    private Dictionary<int, List<string>> allGOs = new Dictionary<int, List<string>>();
    /// <summary>
    /// Caches simplified cylinder text per element id. A null list marks an element as unusable, so
    /// later Resolve calls skip it.
    /// </summary>
    public CylinderPairCache(XYZ regionCenter)
    {
        submissionRegionCenterPoint = regionCenter == null ? XYZ.Zero : regionCenter;
    }
    /// <summary>
    /// Đồng bộ thông tin các GO đã tính toán với Solid kiểm tra của một phần tử
    /// </summary>
    /// <param name="elementId"></param>
    /// <param name="elementSolid"></param>
    /// <param name="transform"></param>
    public void Resolve(int elementId, Solid elementSolid, Transform transform)
    {
        try
        {
            // An element already marked with null stays marked. The solid is not examined again.
            if (allGOs.TryGetValue(elementId, out List<string> goAsStrings) && goAsStrings == null) return;
            var newGOs = ExamineSolidFaces(elementSolid, transform);
            if (newGOs == null)
            {
                // If neither face test recognises the solid, the whole element is marked unusable.
                // Text cached from earlier solids of that element is discarded too.
                Invalidate(elementId);
                return;
            }
            if (goAsStrings == null)
            {
                allGOs.Add(elementId, newGOs);
                return;
            }
            // One element can contribute several solids, so text from each new solid is appended
            // to its existing entry.
            goAsStrings.AddRange(newGOs);
        }
        catch
        {
            // Any failure while examining a solid marks the element unusable instead of passing
            // the exception up to the clash run.
            ErrorCount++;
            Invalidate(elementId);
            return;
        }
    }

    /// <summary>
    /// Đánh dấu một phần tử Revit không tính toán được và có thể bỏ qua tính toán bắt chạm.
    /// </summary>
    /// <param name="elementId"></param>
    public void Invalidate(int elementId)
    {
        allGOs[elementId] = null;
    }
    /// <summary>
    /// Tra cứu thông tin GO của một phần tử. Nếu không tìm thấy thì trả về null
    /// </summary>
    /// <param name="elementId"></param>
    /// <returns></returns>
    public string GetCached(int elementId)
    {
        // Returns null both for an element never resolved and for one marked unusable.
        if (allGOs.TryGetValue(elementId, out var GOs) && GOs != null)
            return string.Join(ResourceDecoder.GetString(1125781711), GOs);
        return null;
    }

    /// <summary>
    /// Xem xét khả năng tối giản hóa GO của một Solid Revit.
    /// </summary>
    /// <param name="elementSolid"></param>
    /// <param name="transform"></param>
    /// <returns></returns>
    private List<string> ExamineSolidFaces(Solid elementSolid, Transform transform)
    {
        // The strict seven-face test runs first. The looser test only runs when the strict one
        // rejects the solid.
        var possibleCylinderCap = IntersectTest1(elementSolid, transform);
        if (possibleCylinderCap != null) return possibleCylinderCap;
        return IntersectTest2(elementSolid, transform);
    }

    /// <summary>
    /// Xem xét khả năng Solid bị cắt là hình trụ dựa trên thành phần các mặt của Solid Revit như sau:
    /// <para> - Gồm đúng 7 mặt, trong đó 4 mặt trụ (Cylindrical) có đúng hai tâm khác nhau;</para>
    /// <para> - Ba mặt còn lại là mặt phẳng (Planar)</para>
    /// </summary>
    /// <param name="elementSolid"></param>
    /// <param name="transform"></param>
    /// <returns></returns>
    private List<string> IntersectTest1(Solid elementSolid, Transform transform)
    {
        // Seven faces made up of four cylindrical and three planar faces. The four cylindrical
        // faces must share exactly two distinct origins, and each origin gives one cylinder.
        if (elementSolid.Faces.Size != 7) return null;
        var cylinders = elementSolid.Faces.OfType<CylindricalFace>().ToList();
        var planars = elementSolid.Faces.OfType<PlanarFace>().ToList();
        if (cylinders.Count != 4 || planars.Count != 3) return null;

        List<CylindricalFace> cyls = new List<CylindricalFace>();
        foreach (var item in cylinders)
        {
            // Cylindrical faces whose origins are almost equal are treated as one cylinder, and
            // the first such face found is the one used.
            if (!cyls.Any(e => e.Origin.IsAlmostEqualTo(item.Origin)))
                cyls.Add(item);
        }
        if (cyls.Count != 2) return null;
        else return cyls.Select(l => GoSubModel(l, transform)).ToList();
    }

    /// <summary>
    ///  Thông số mã hóa GO của hình trụ (đơn vị mét, trục tọa độ hoán vị, cộng với điểm trọng tâm vùng khảo sát).
    /// <para> - 0-2 là tọa độ điểm đầu;</para>
    /// <para> - 3-5 là tọa độ điểm cuối;</para>
    /// <para> - 6 là bán kính đáy</para>
    /// </summary>
    /// <param name="l"></param>
    /// <param name="transform"></param>
    /// <returns></returns>
    string GoSubModel(CylindricalFace l, Transform transform)
    {
        var xb = l.GetBoundingBox();
        // The V parameter of the face's UV box runs along the axis. Min V and max V therefore
        // place the two end points along the axis from the origin.
        var cylLength = xb.Min.V;
        var cylLengthEnd = xb.Max.V;
        var startPnt = RevitUnits.FeetToMeters(transform.OfPoint(l.Origin + l.Axis * cylLength));
        var endPnt = RevitUnits.FeetToMeters(transform.OfPoint(l.Origin + l.Axis * cylLengthEnd));
        // The radius vector is transformed as a vector, so the transform's translation stays out
        // of its length.
        var trueR = RevitUnits.FeetToMeters(transform.OfVector(l.get_Radius(0)).GetLength());
        // Axes are permuted to (Y, Z, X), and the region center is added after the conversion to
        // meters. For example, (1, 2, 3) with center (10, 0, 0) becomes (12, 3, 1).
        var refPnt1 = new XYZ(startPnt.Y, startPnt.Z, startPnt.X) + submissionRegionCenterPoint;
        var refPnt2 = new XYZ(endPnt.Y, endPnt.Z, endPnt.X) + submissionRegionCenterPoint;
        // Invariant culture keeps the decimal point independent of the user's locale.
        var goText = string.Join(ResourceDecoder.GetString(1125790666),
            refPnt1.X.ToString(CultureInfo.InvariantCulture),
            refPnt1.Y.ToString(CultureInfo.InvariantCulture),
            refPnt1.Z.ToString(CultureInfo.InvariantCulture),
            refPnt2.X.ToString(CultureInfo.InvariantCulture),
            refPnt2.Y.ToString(CultureInfo.InvariantCulture),
            refPnt2.Z.ToString(CultureInfo.InvariantCulture),
            trueR.ToString(CultureInfo.InvariantCulture));
        return goText;
    }

    /// <summary>
    /// Xem xét khả năng Solid bị cắt là hình trụ dựa trên thành phần các mặt của Solid Revit như sau:
    /// <para> - Chỉ gồm mặt phẳng (Planar) và mặt trụ (Cylindrical), có đúng hai mặt Planar;</para>
    /// <para> - Các mặt trụ có cùng bán kính</para>
    /// </summary>
    /// <param name="elementSolid"></param>
    /// <param name="transform"></param>
    /// <returns></returns>
    private List<string> IntersectTest2(Solid elementSolid, Transform transform)
    {
        List<XYZ> centerPlanars = new List<XYZ>();
        List<double> radiuses = new List<double>();
        List<CylindricalFace> cyls = new List<CylindricalFace>();
        try
        {
            foreach (Face item in elementSolid.Faces)
            {
                if (item is PlanarFace)
                {
                    var plFace = item as PlanarFace;
                    centerPlanars.Add(RevitUnits.FeetToMeters(transform.OfPoint(plFace.Origin)));
                }
                else if (item is CylindricalFace cys)
                {
                    cyls.Add(cys);
                    radiuses.Add(RevitUnits.FeetToMeters(transform.OfVector(cys.get_Radius(0))).GetLength());
                }
                else
                    return null;
            }
        }
        catch (Exception)
        {
            return null;
        }
        // This compares references, not coordinates. Two separate points with equal values still
        // pass.
        if (centerPlanars.Count != 2 || (object)centerPlanars[0] == (object)centerPlanars[1])
            return null;
        // All radii must be equal within the tolerance
        double disTol = 0.00001d;
        // An empty radius list is rejected. Every radius must be within 1e-5 m of the first one.
        if (radiuses.Count == 0 || !radiuses.Aggregate(true, (a, b) => a && Math.Abs(radiuses[0] - b) < disTol))
            return null;
        List<CylindricalFace> distinctCyls = new List<CylindricalFace>();
        foreach (var item in cyls)
        {
            if (!distinctCyls.Any(e => e.Origin.IsAlmostEqualTo(item.Origin)))
                distinctCyls.Add(item);
        }

        // Unlike the first test, any number of distinct cylinder origins is accepted here,
        // including one.
        return distinctCyls.Select(l => GoSubModel(l, transform)).ToList();
    }
}
