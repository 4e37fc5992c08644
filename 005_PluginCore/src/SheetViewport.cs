/*
 * Holds one sheet viewport's identity, its 2D bounds and its 3D frame (Origin, Axis1, Axis2). It
 * can write all of this as an XML element that extends ExportFile's base element. ToViewportUV
 * projects a model point into the viewport's own two coordinates. ToXml adds an export shift to
 * the origin and the offset, then appends one child element per entry in Labels.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

class SheetViewport : ExportFile
{
  public bool IsVisible;
  public bool IsFixed;
  public string ViewId;
  public string SheetNumber;
  public string SheetName;
  private BoundingBox2 bounds;
  public Point3D Axis1;
  public Point3D Axis2;
  public Point3D Origin;
  public double? Offset;
  public string Label;
  public string Style;
  public string Group;
  public string Note;
  public int Scale = 1;
  public List<LabelEntry> Labels = new List<LabelEntry>();

  /// <summary>
  /// Only the constructor sets bounds. ViewId, the sheet fields, Style, Group and Note stay null
  /// until a caller assigns them.
  /// </summary>
  public SheetViewport( string name, string label, BoundingBox2 bounds, Point3D origin, Point3D axis1, Point3D axis2, double? offset ) : base( name )
  {
    this.bounds = bounds;
    Origin = origin;
    Axis1 = axis1;
    Axis2 = axis2;
    Offset = offset;
    Label = label;
  }

  public override string ElementName
  {
    get { return StringTable.cxg( -417520650 ); }
  }

  public BoundingBox2 GetBounds()
  {
    return bounds;
  }

  public Double2 ToViewportUV( Point3D point )
  {
    // The point is converted with LengthConverter.ScaleToMetres, then its components are rotated
    // from (X,Y,Z) to (Y,Z,X), so (1,2,3) becomes (2,3,1), before Origin is subtracted.
    Point3D p = LengthConverter.ScaleToMetres( point );
    p = new Point3D( p.Y, p.Z, p.X );
    p -= Origin;
    // Each coordinate is the axis's dsq with p divided by the axis's dsq with itself. With double
    // division, a zero divisor gives infinity or NaN rather than an exception.
    return new Double2( Axis1.dsq( p ) / Axis1.dsq( Axis1 ), Axis2.dsq( p ) / Axis2.dsq( Axis2 ) );
  }

  public override XElement ToXml( Point3D shift )
  {
    // The invariant culture keeps decimal separators the same whatever the machine's locale.
    CultureInfo inv = CultureInfo.InvariantCulture;
    string replacements = StringTable.cxg( -417501159 );
    string coordFormat = StringTable.cxg( -417505945 );
    string boundsFormat = StringTable.cxg( -417516654 );

    // The base element is built first, so every attribute set below is added to what ExportFile
    // already wrote.
    XElement element = base.ToXml( shift );
    element.SetAttributeValue( StringTable.cxg( -417520472 ), TextSanitizer.ApplyReplacements( ViewId, replacements ) );
    element.SetAttributeValue( StringTable.cxg( -417520455 ), TextSanitizer.ApplyReplacements( SheetNumber, replacements ) );
    element.SetAttributeValue( StringTable.cxg( -417520503 ), TextSanitizer.ApplyReplacements( SheetName, replacements ) );
    // Scale defaults to 1, and this attribute is written only when it differs, so a default
    // viewport has no scale attribute.
    if ( Scale != 1 )
    {
      element.SetAttributeValue( StringTable.cxg( -417520700 ), Scale );
    }
    element.SetAttributeValue( StringTable.cxg( -417520482 ), TextSanitizer.ApplyReplacements( Label, replacements ) );
    element.SetAttributeValue( StringTable.cxg( -417508769 ), TextSanitizer.ApplyReplacements( Style, replacements ) );
    element.SetAttributeValue( StringTable.cxg( -417508434 ), TextSanitizer.ApplyReplacements( Group, replacements ) );
    // bool.ToString writes "True" or "False".
    element.SetAttributeValue( StringTable.cxg( -417520684 ), IsFixed.ToString() );
    // ggx holds the minimum corner and ggy the maximum, as UnitConverter.ToUVBox fills them; both
    // corners share one format string.
    element.SetAttributeValue( StringTable.cxg( -417520853 ), string.Format( StringTable.cxg( -417520833 ),
      bounds.ggx.X.ToString( boundsFormat, inv ), bounds.ggx.Y.ToString( boundsFormat, inv ) ) );
    element.SetAttributeValue( StringTable.cxg( -417520883 ), string.Format( StringTable.cxg( -417520833 ),
      bounds.ggy.X.ToString( boundsFormat, inv ), bounds.ggy.Y.ToString( boundsFormat, inv ) ) );

    // Only the origin is moved by shift.oxu; Axis1 and Axis2 are written as they are.
    Point3D origin = Origin + shift.oxu;
    element.SetAttributeValue( StringTable.cxg( -417520401 ), string.Format( StringTable.cxg( -417520416 ),
      Axis1.X.ToString( coordFormat, inv ), Axis1.Y.ToString( coordFormat, inv ), Axis1.Z.ToString( coordFormat, inv ) ) );
    element.SetAttributeValue( StringTable.cxg( -417520398 ), string.Format( StringTable.cxg( -417520416 ),
      Axis2.X.ToString( coordFormat, inv ), Axis2.Y.ToString( coordFormat, inv ), Axis2.Z.ToString( coordFormat, inv ) ) );
    element.SetAttributeValue( StringTable.cxg( -417506032 ), string.Format( StringTable.cxg( -417520416 ),
      origin.X.ToString( coordFormat, inv ), origin.Y.ToString( coordFormat, inv ), origin.Z.ToString( coordFormat, inv ) ) );

    if ( Offset.HasValue )
    {
      // Offset is shifted by shift.Y only, so an Offset of 2.5 with shift.Y 10 writes 12.5. It
      // uses the default number format rather than coordFormat, and a null Offset writes no
      // attribute.
      double offset = Offset.Value + shift.Y;
      element.SetAttributeValue( StringTable.cxg( -417520441 ), offset.ToString( inv ) );
    }

    element.SetAttributeValue( StringTable.cxg( -417520596 ), IsVisible.ToString() );
    // Note is written without the replacement pass and is skipped when it is null, empty or
    // whitespace.
    if ( !string.IsNullOrWhiteSpace( Note ) )
    {
      element.SetAttributeValue( StringTable.cxg( -417520717 ), Note );
    }

    foreach ( LabelEntry entry in Labels )
    {
      XElement labelElement = new XElement( StringTable.cxg( -417520606 ) );
      // Position and Caption are written as they are. Caption reuses the same attribute name as
      // the viewport's Label. Only Detail is sanitised, and it appears only when it is non-null.
      labelElement.SetAttributeValue( StringTable.cxg( -417521402 ), entry.PositionX );
      labelElement.SetAttributeValue( StringTable.cxg( -417505442 ), entry.PositionY );
      labelElement.SetAttributeValue( StringTable.cxg( -417520482 ), entry.Caption );
      if ( entry.Detail != null )
      {
        labelElement.SetAttributeValue( StringTable.cxg( -417513645 ), TextSanitizer.ApplyReplacements( entry.Detail, replacements ) );
      }
      element.Add( labelElement );
    }
    return element;
  }

  public sealed class LabelEntry
  {
    public double PositionX;
    public double PositionY;
    public string Caption;
    public string Detail;
  }
}
