// Stand-in for the host's Autodesk.Revit.DB.ProjectLocation and ProjectPosition: where the model's
// internal origin lies in the shared (survey) coordinates, and the position of a point there.
using System;

namespace Autodesk.Revit.DB
{
    public class ProjectPosition
    {
        public ProjectPosition(double eastWest, double northSouth, double elevation, double angle)
        {
            EastWest = eastWest;
            NorthSouth = northSouth;
            Elevation = elevation;
            Angle = angle;
        }

        public double EastWest { get; set; }
        public double NorthSouth { get; set; }
        public double Elevation { get; set; }
        /// <summary>The turn from project north to true north, in radians.</summary>
        public double Angle { get; set; }
    }

    public class ProjectLocation
    {
        readonly ProjectPosition origin;

        /// <summary>A location whose internal origin sits at the given shared position.</summary>
        public ProjectLocation(ProjectPosition origin) { this.origin = origin; }

        /// <summary>The shared position of a point given in internal coordinates.</summary>
        public ProjectPosition GetProjectPosition(XYZ point)
        {
            double cos = Math.Cos(origin.Angle), sin = Math.Sin(origin.Angle);
            return new ProjectPosition(origin.EastWest + point.X * cos - point.Y * sin,
                                       origin.NorthSouth + point.X * sin + point.Y * cos,
                                       origin.Elevation + point.Z, origin.Angle);
        }
    }
}
