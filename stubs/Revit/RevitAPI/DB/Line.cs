// Part of the Revit stand-in: Autodesk.Revit.DB.Line and Arc, the curves the add-in reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Line : Curve
    {
        readonly XYZ start, end;
        Line(XYZ start, XYZ end) { this.start = start; this.end = end; }
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) => new Line(endpoint1, endpoint2);
        public XYZ Origin => start;
        public XYZ Direction => (end - start).Normalize();
        public double Length => start.DistanceTo(end);
        public override XYZ GetEndPoint(int index) => index == 0 ? start : end;
        public override IList<XYZ> Tessellate() => new List<XYZ> { start, end };
    }

    public class Arc : Curve
    {
        readonly double startAngle, endAngle;
        Arc(Plane plane, double radius, double startAngle, double endAngle)
        {
            Center = plane.Origin; XDirection = plane.XVec; YDirection = plane.YVec; Normal = plane.Normal;
            Radius = radius; this.startAngle = startAngle; this.endAngle = endAngle;
        }
        public XYZ Center { get; }
        public double Radius { get; }
        public XYZ Normal { get; }
        public XYZ XDirection { get; }
        public XYZ YDirection { get; }
        XYZ At(double a) => Center + XDirection * (Radius * Math.Cos(a)) + YDirection * (Radius * Math.Sin(a));
        public override XYZ GetEndPoint(int index) => At(index == 0 ? startAngle : endAngle);
        /// <summary>The arc in steps of at most 10 degrees.</summary>
        public override IList<XYZ> Tessellate()
        {
            int n = Math.Max(1, (int)Math.Ceiling(Math.Abs(endAngle - startAngle) / (Math.PI / 18)));
            return Enumerable.Range(0, n + 1).Select(i => At(startAngle + (endAngle - startAngle) * i / n)).ToList();
        }
    }
}
