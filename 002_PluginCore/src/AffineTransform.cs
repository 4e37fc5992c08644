/*
 * Holds a 2D affine map as six doubles and applies it to Double2 points as row vectors: x' = m11·x
 * + m21·y + offsetX and y' = m12·x + m22·y + offsetY. The setters are private, so values change
 * only through the constructors, Set, SetIdentity and the composing methods. Translate, Scale,
 * Rotate and Skew each Multiply by a matrix from the matching Create factory, so each step takes
 * effect after the transform already held. Invert returns a new instance and leaves this one
 * unchanged.
 */
using System;

internal sealed class AffineTransform
{
    private double m11;

    private double m12;

    private double m21;

    private double m22;

    private double offsetX;

    private double offsetY;

    public AffineTransform()
    {
        this.SetM11(1.0);
        this.SetM12(0.0);
        this.SetM21(0.0);
        this.SetM22(1.0);
        this.SetOffsetX(0.0);
        this.SetOffsetY(0.0);
    }

    /// <summary>
    /// Reads values[0] to values[5] in the order m11, m12, m21, m22, offsetX, offsetY. An array
    /// shorter than six throws IndexOutOfRangeException, and entries past index 5 are ignored.
    /// </summary>
    public AffineTransform(double[] values)
    {
        this.SetM11(values[0]);
        this.SetM12(values[1]);
        this.SetM21(values[2]);
        this.SetM22(values[3]);
        this.SetOffsetX(values[4]);
        this.SetOffsetY(values[5]);
    }

    public AffineTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
    {
        this.SetM11(m11);
        this.SetM12(m12);
        this.SetM21(m21);
        this.SetM22(m22);
        this.SetOffsetX(offsetX);
        this.SetOffsetY(offsetY);
    }

    public double GetM11()
    {
        return this.m11;
    }

    private void SetM11(double value)
    {
        this.m11 = value;
    }

    public double GetM12()
    {
        return this.m12;
    }

    private void SetM12(double value)
    {
        this.m12 = value;
    }

    public double GetM21()
    {
        return this.m21;
    }

    private void SetM21(double value)
    {
        this.m21 = value;
    }

    public double GetM22()
    {
        return this.m22;
    }

    private void SetM22(double value)
    {
        this.m22 = value;
    }

    public double GetOffsetX()
    {
        return this.offsetX;
    }

    private void SetOffsetX(double value)
    {
        this.offsetX = value;
    }

    public double GetOffsetY()
    {
        return this.offsetY;
    }

    private void SetOffsetY(double value)
    {
        this.offsetY = value;
    }

    /// <summary>
    /// Returns first × second, so its Transform equals applying first and then second. The 2×2
    /// parts multiply, and first's offset goes through second's 2×2 part before second's offset is
    /// added. Example: first = translation (2, 3) and second = scale (10, 10) give offset (20, 30),
    /// so (1, 1) maps to (30, 40), the same as (3, 4) scaled.
    /// </summary>
    private static AffineTransform Compose(AffineTransform first, AffineTransform second)
    {
        return new AffineTransform(first.GetM11() * second.GetM11() + first.GetM12() * second.GetM21(), first.GetM11() * second.GetM12() + first.GetM12() * second.GetM22(), first.GetM21() * second.GetM11() + first.GetM22() * second.GetM21(), first.GetM21() * second.GetM12() + first.GetM22() * second.GetM22(), first.GetOffsetX() * second.GetM11() + first.GetOffsetY() * second.GetM21() + second.GetOffsetX(), first.GetOffsetX() * second.GetM12() + first.GetOffsetY() * second.GetM22() + second.GetOffsetY());
    }

    public void Set(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
    {
        this.SetM11(m11);
        this.SetM12(m12);
        this.SetM21(m21);
        this.SetM22(m22);
        this.SetOffsetX(offsetX);
        this.SetOffsetY(offsetY);
    }

    public void Set(AffineTransform other)
    {
        this.Set(other.GetM11(), other.GetM12(), other.GetM21(), other.GetM22(), other.GetOffsetX(), other.GetOffsetY());
    }

    /// <summary>
    /// Compose builds a new instance before Set copies it back, so this is never read while half
    /// overwritten. Here other is applied after the current transform, while PreMultiply swaps the
    /// operands so other comes first.
    /// </summary>
    public void Multiply(AffineTransform other)
    {
        this.Set(AffineTransform.Compose(this, other));
    }

    public void PreMultiply(AffineTransform other)
    {
        this.Set(AffineTransform.Compose(other, this));
    }

    public void Translate(double x, double y)
    {
        this.Multiply(AffineTransform.CreateTranslation(x, y));
    }

    public static AffineTransform CreateTranslation(double x, double y)
    {
        return new AffineTransform(1.0, 0.0, 0.0, 1.0, x, y);
    }

    public double GetTranslationX()
    {
        return this.GetOffsetX();
    }

    public double GetTranslationY()
    {
        return this.GetOffsetY();
    }

    public void Scale(double x, double y)
    {
        this.Multiply(AffineTransform.CreateScale(x, y));
    }

    public static AffineTransform CreateScale(double x, double y)
    {
        return new AffineTransform(x, 0.0, 0.0, y, 0.0, 0.0);
    }

    /// <summary>
    /// Returns m11 as stored, which equals the x scale factor only while no rotation or skew has
    /// been composed in. GetScaleY likewise returns m22.
    /// </summary>
    public double GetScaleX()
    {
        return this.GetM11();
    }

    public double GetScaleY()
    {
        return this.GetM22();
    }

    public void Rotate(double angle)
    {
        this.Multiply(AffineTransform.CreateRotation(angle));
    }

    /// <summary>
    /// The angle is in radians, as Math.Cos and Math.Sin take it. With m12 = sin, π/2 maps (1, 0)
    /// to about (0, 1).
    /// </summary>
    public static AffineTransform CreateRotation(double angle)
    {
        return new AffineTransform(Math.Cos(angle), Math.Sin(angle), -Math.Sin(angle), Math.Cos(angle), 0.0, 0.0);
    }

    public void Skew(double angleX, double angleY)
    {
        this.Multiply(AffineTransform.CreateSkew(angleX, angleY));
    }

    /// <summary>
    /// Puts tan(angleX) in m12 and tan(angleY) in m21, so angleX shifts y in proportion to x. For
    /// example, angleX = π/4 maps (1, 0) to about (1, 1).
    /// </summary>
    public static AffineTransform CreateSkew(double angleX, double angleY)
    {
        return new AffineTransform(1.0, Math.Tan(angleX), Math.Tan(angleY), 1.0, 0.0, 0.0);
    }

    private double Determinant()
    {
        return this.GetM11() * this.GetM22() - this.GetM12() * this.GetM21();
    }

    /// <summary>
    /// Divides the adjugate by the determinant, and throws InvalidOperationException instead when
    /// |m11·m22 − m12·m21| is below 1e-9. Example: translation (2, 3) has determinant 1 and inverts
    /// to offsets (−2, −3), and scale (2, 4) has determinant 8 and inverts to scale (0.5, 0.25).
    /// </summary>
    public AffineTransform Invert()
    {
        double determinant = this.Determinant();
        if (Math.Abs(determinant) < 1E-09)
        {
            throw new InvalidOperationException(StringResolver.Decode(344100809));
        }
        return new AffineTransform(this.GetM22() / determinant, -this.GetM12() / determinant, -this.GetM21() / determinant, this.GetM11() / determinant, (this.GetM21() * this.GetOffsetY() - this.GetOffsetX() * this.GetM22()) / determinant, (-this.GetM11() * this.GetOffsetY() + this.GetOffsetX() * this.GetM12()) / determinant);
    }

    public void SetIdentity()
    {
        this.Set(1.0, 0.0, 0.0, 1.0, 0.0, 0.0);
    }

    public Double2 Transform(Double2 point)
    {
        double x = this.GetM11() * point.X + this.GetM21() * point.Y + this.GetOffsetX();
        return new Double2(x, this.GetM12() * point.X + this.GetM22() * point.Y + this.GetOffsetY());
    }

    /// <summary>
    /// Returns a new array of the same length and leaves the input untouched, so an empty input
    /// gives an empty array.
    /// </summary>
    public Double2[] Transform(Double2[] points)
    {
        var array = new Double2[points.Length];
        for (var i = 0; i < points.Length; i++)
        {
            array[i] = this.Transform(points[i]);
        }
        return array;
    }
}
