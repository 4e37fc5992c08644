/*
 * Computes Scale, the metres per bitmap unit for a shifted rectangle, starting from the
 * dots-per-inch setting.
 */
using System;

class ScaleCalculator
{
  public BoundingBox2 Bounds;
  public double Scale;

  internal ScaleCalculator( BoundingBox2 rect, Double2 offset, int dotsPerInch = 1000 )
  {
    //...calculate mapping from real world square to bitmap...
    Bounds = new BoundingBox2();
    Bounds.ghd( rect.ggx + offset );
    Bounds.ghd( rect.ggy + offset );

    double pixelsPerMeter = dotsPerInch * 100d / 2.54;

    Scale = 1 / pixelsPerMeter;

    // Example: at 1000 dpi, Scale*16777215 is about 426. If the larger gha() component is bigger
    // than that, Scale grows so that this component spans exactly 16777215 units.
    if ( Scale * 16777215 < Math.Max( Bounds.gha().X, Bounds.gha().Y ) )
    {
      Scale = Math.Max( Bounds.gha().X, Bounds.gha().Y ) / 16777215;
    }
  }
}
