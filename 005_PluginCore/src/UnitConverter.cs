/*
 * Static helpers for converting between Revit's internal feet and metres and between world
 * coordinates and a sketch plane's local frame. They also write points as space-separated text
 * with two or six decimals and read them back. Formatting and parsing share one culture-fixed
 * NumberFormatInfo, so the separators agree. ParseXYZ reads metres and returns feet, which matches
 * the text FormatXYZMetres writes.
 */
using System;
using System.Globalization;

using Autodesk.Revit.DB;

public sealed class UnitConverter
{
  /// <summary>
  /// Passing false turns off user overrides, so regional settings on the machine cannot change the
  /// separators.
  /// </summary>
  public static NumberFormatInfo InvariantNumberFormat = new CultureInfo( StringTable.cxg( -417513910 ), false ).NumberFormat;

  public static XYZ ToPlaneCoordinates( SketchPlane sketchPlane, XYZ p )
  {
    XYZ origin = sketchPlane.GetPlane().Origin;
    XYZ xvec = sketchPlane.GetPlane().XVec;
    XYZ yvec = sketchPlane.GetPlane().YVec;
    XYZ normal = sketchPlane.GetPlane().Normal;
    // Each local component is the dot product of the offset with xvec, yvec or normal. Example:
    // origin (1,0,0) with standard axes maps p (3,2,5) to (2,2,5). This is the inverse of
    // ApplyPlaneBasis when the three vectors are orthonormal.
    XYZ c = p.Subtract( origin );
    double r = c.X * xvec.X + c.Y * xvec.Y + c.Z * xvec.Z;
    double u = c.X * yvec.X + c.Y * yvec.Y + c.Z * yvec.Z;
    double v = c.X * normal.X + c.Y * normal.Y + c.Z * normal.Z;
    return new XYZ( r, u, v );
  }

  public static XYZ FromPlaneCoordinates( SketchPlane sketchPlane, XYZ p )
  {
    XYZ origin = sketchPlane.GetPlane().Origin;
    XYZ xvec = sketchPlane.GetPlane().XVec;
    XYZ yvec = sketchPlane.GetPlane().YVec;
    XYZ normal = sketchPlane.GetPlane().Normal;
    return ApplyPlaneBasis( origin, xvec, yvec, normal, p );
  }

  /// <summary>
  /// The components of p weight xvec, yvec and normal, and then origin is added. Example: origin
  /// (1,0,0) with standard axes maps (2,2,5) back to (3,2,5).
  /// </summary>
  public static XYZ ApplyPlaneBasis( XYZ origin, XYZ xvec, XYZ yvec, XYZ normal, XYZ p )
  {
    double x
      = p.X * xvec.X
        + p.Y * yvec.X
          + p.Z * normal.X
            + origin.X
      ;
    double y
      = p.X * xvec.Y
        + p.Y * yvec.Y
          + p.Z * normal.Y
            + origin.Y
      ;
    double z
      = p.X * xvec.Z
        + p.Y * yvec.Z
          + p.Z * normal.Z
            + origin.Z
      ;
    return new XYZ( x, y, z );
  }

  public static double FeetToMetres( double a )
  {
    // 0.3048 metres per foot is exact, so 10 ft becomes 3.048 m, and MetresToFeet divides by the
    // same factor.
    const double ftmtr = 0.3048;
    return ftmtr * a;
  }

  public static double MetresToFeet( double a )
  {
    return a / 0.3048;
  }

  public static XYZ FeetToMetres( XYZ vector )
  {
    return vector.Multiply( 0.3048 );
  }

  public static XYZ MetresToFeet( XYZ vector )
  {
    return vector.Multiply( 1.0 / 0.3048 );
  }

  public static Point3D FeetToMetres( Point3D v )
  {
    return v * 0.3048;
  }

  public static Point3D MetresToFeet( Point3D v )
  {
    return v * ( 1 / 0.3048 );
  }

  public static string FormatUV( Autodesk.Revit.DB.UV p )
  {
    // Each value is rounded to two decimals, and the values are joined by a single space.
    return $"{p.U.ToString( "0.00", InvariantNumberFormat )} {p.V.ToString( "0.00", InvariantNumberFormat )}";
  }

  public static string FormatXYZ( Autodesk.Revit.DB.XYZ p )
  {
    return $"{p.X.ToString( "0.00", InvariantNumberFormat )} {p.Y.ToString( "0.00", InvariantNumberFormat )} {p.Z.ToString( "0.00", InvariantNumberFormat )}";
  }

  public static XYZ ParseXYZ( string v )
  {
    // An extra space creates an empty part, which makes double.Parse throw FormatException. Fewer
    // than three parts throws IndexOutOfRangeException.
    string[] substrings = v.Split( ' ' ); // Separating with spaces

    double x = MetresToFeet( double.Parse( substrings[0], InvariantNumberFormat ) );
    double y = MetresToFeet( double.Parse( substrings[1], InvariantNumberFormat ) );
    double z = MetresToFeet( double.Parse( substrings[2], InvariantNumberFormat ) );

    return new XYZ( x, y, z );
  }

  public static string FormatXYZMetres( Autodesk.Revit.DB.XYZ p )
  {
    // The point is converted before formatting, so the text is in metres, which is what ParseXYZ
    // expects to read back.
    p = FeetToMetres( p );
    return $"{p.X.ToString( "0.000000", InvariantNumberFormat )} {p.Y.ToString( "0.000000", InvariantNumberFormat )} {p.Z.ToString( "0.000000", InvariantNumberFormat )}";
  }

  public static string FormatMetres( double obj )
  {
    return FeetToMetres( obj ).ToString( InvariantNumberFormat );
  }

  /// <summary>
  /// Min goes into ggx and Max into ggy, with no unit conversion.
  /// </summary>
  public static BoundingBox2 ToUVBox( BoundingBoxUV p )
  {
    BoundingBox2 box = new BoundingBox2();
    box.ggx = new Double2( p.Min.U, p.Min.V );
    box.ggy = new Double2( p.Max.U, p.Max.V );
    return box;
  }

  public static BoundingBoxUV FeetToMetres( BoundingBoxUV p )
  {
    BoundingBoxUV box = new BoundingBoxUV();
    box.Min = FeetToMetres( p.Min );
    box.Max = FeetToMetres( p.Max );
    return box;
  }

  public static BoundingBoxXYZ FeetToMetres( BoundingBoxXYZ p )
  {
    BoundingBoxXYZ box = new BoundingBoxXYZ();
    // The transform is copied and only its origin is replaced with the converted value. Min and
    // Max are scaled separately.
    box.Transform = new Transform( p.Transform );
    XYZ origin = FeetToMetres( p.Transform.Origin );
    box.Transform.Origin = origin;
    box.Min = FeetToMetres( p.Min );
    box.Max = FeetToMetres( p.Max );
    return box;
  }

  public static UV FeetToMetres( UV obj )
  {
    return obj.Multiply( 0.3048 );
  }
}
