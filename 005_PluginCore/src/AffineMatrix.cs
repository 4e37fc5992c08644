/*
 * Holds a 2D affine transform as six doubles and lets callers build it up one step at a time.
 * Points are treated as row vectors: x' = m11·x + m21·y + dx and y' = m12·x + m22·y + dy.
 * Translate, Scale, Rotate and Skew each multiply a new matrix onto the right of the current one,
 * so each step acts after the steps already applied. Invert and the Create methods return new
 * instances and leave this one unchanged.
 */
using System;

internal sealed class AffineMatrix
{
    private double m11;
    private double m12;
    private double m21;
    private double m22;
    private double dx;
    private double dy;

    /// <summary>
    /// Starts as the identity, so Transform returns points unchanged until steps are composed.
    /// </summary>
    public AffineMatrix()
    {
        SetM11(1d);
        SetM12(0d);
        SetM21(0d);
        SetM22(1d);
        SetDx(0d);
        SetDy(0d);
    }

    /// <summary>
    /// Reads the first six entries in the order m11, m12, m21, m22, dx, dy; an array shorter than
    /// six throws when indexed.
    /// </summary>
    public AffineMatrix(double[] values)
    {
        SetM11(values[0]);
        SetM12(values[1]);
        SetM21(values[2]);
        SetM22(values[3]);
        SetDx(values[4]);
        SetDy(values[5]);
    }

    public AffineMatrix(double m11, double m12, double m21, double m22, double dx, double dy)
    {
        SetM11(m11);
        SetM12(m12);
        SetM21(m21);
        SetM22(m22);
        SetDx(dx);
        SetDy(dy);
    }

    public double GetM11()
    {
        return m11;
    }

    private void SetM11(double value)
    {
        m11 = value;
    }

    public double GetM12()
    {
        return m12;
    }

    private void SetM12(double value)
    {
        m12 = value;
    }

    public double GetM21()
    {
        return m21;
    }

    private void SetM21(double value)
    {
        m21 = value;
    }

    public double GetM22()
    {
        return m22;
    }

    private void SetM22(double value)
    {
        m22 = value;
    }

    public double GetDx()
    {
        return dx;
    }

    private void SetDx(double value)
    {
        dx = value;
    }

    public double GetDy()
    {
        return dy;
    }

    private void SetDy(double value)
    {
        dy = value;
    }

    /// <summary>
    /// Returns the transform that applies a first and then b. Example: a = translation (2,3) and b
    /// = scale (2,2) give m11 = m22 = 2, dx = 4, dy = 6, so (1,1) maps to (6,8).
    /// </summary>
    private static AffineMatrix Multiply(AffineMatrix a, AffineMatrix b)
    {
        return new AffineMatrix(
            a.GetM11() * b.GetM11() + a.GetM12() * b.GetM21(),
            a.GetM11() * b.GetM12() + a.GetM12() * b.GetM22(),
            a.GetM21() * b.GetM11() + a.GetM22() * b.GetM21(),
            a.GetM21() * b.GetM12() + a.GetM22() * b.GetM22(),
            a.GetDx() * b.GetM11() + a.GetDy() * b.GetM21() + b.GetDx(),
            a.GetDx() * b.GetM12() + a.GetDy() * b.GetM22() + b.GetDy());
    }

    public void Set(double m11, double m12, double m21, double m22, double dx, double dy)
    {
        SetM11(m11);
        SetM12(m12);
        SetM21(m21);
        SetM22(m22);
        SetDx(dx);
        SetDy(dy);
    }

    public void Set(AffineMatrix other)
    {
        Set(other.GetM11(), other.GetM12(), other.GetM21(), other.GetM22(), other.GetDx(), other.GetDy());
    }

    public void Compose(AffineMatrix other)
    {
        Set(Multiply(this, other));
    }

    /// <summary>
    /// Puts other ahead of the current steps, so it acts on points before everything already
    /// composed.
    /// </summary>
    public void ComposeBefore(AffineMatrix other)
    {
        Set(Multiply(other, this));
    }

    public void Translate(double x, double y)
    {
        Compose(CreateTranslation(x, y));
    }

    public static AffineMatrix CreateTranslation(double x, double y)
    {
        return new AffineMatrix(1d, 0d, 0d, 1d, x, y);
    }

    public double TranslationX()
    {
        return GetDx();
    }

    public double TranslationY()
    {
        return GetDy();
    }

    public void Scale(double x, double y)
    {
        Compose(CreateScale(x, y));
    }

    public static AffineMatrix CreateScale(double x, double y)
    {
        return new AffineMatrix(x, 0d, 0d, y, 0d, 0d);
    }

    /// <summary>
    /// Returns the raw m11, which after a rotation or skew mixes the scale with the angle term.
    /// </summary>
    public double ScaleX()
    {
        return GetM11();
    }

    public double ScaleY()
    {
        return GetM22();
    }

    public void Rotate(double angle)
    {
        Compose(CreateRotation(angle));
    }

    /// <summary>
    /// Angle is in radians; under the row-vector rule, (1,0) goes to (cos, sin).
    /// </summary>
    public static AffineMatrix CreateRotation(double angle)
    {
        return new AffineMatrix(Math.Cos(angle), Math.Sin(angle), -Math.Sin(angle), Math.Cos(angle), 0d, 0d);
    }

    public void Skew(double angleX, double angleY)
    {
        Compose(CreateSkew(angleX, angleY));
    }

    /// <summary>
    /// Maps (x, y) to (x + tan(angleY)·y, tan(angleX)·x + y).
    /// </summary>
    public static AffineMatrix CreateSkew(double angleX, double angleY)
    {
        return new AffineMatrix(1d, Math.Tan(angleX), Math.Tan(angleY), 1d, 0d, 0d);
    }

    private double Determinant()
    {
        return GetM11() * GetM22() - GetM12() * GetM21();
    }

    public AffineMatrix Invert()
    {
        double det = Determinant();
        // A matrix with |det| below 1e-9 has no usable inverse, so this throws rather than divide
        // by almost zero.
        if (Math.Abs(det) < 1e-09)
        {
            throw new InvalidOperationException(StringTable.cxg(-417474441));
        }
        // Inverts the 2x2 part and carries the translation back through it. Example: translation
        // (3,5) has det 1 and gives dx = -3, dy = -5.
        return new AffineMatrix(
            GetM22() / det,
            -GetM12() / det,
            -GetM21() / det,
            GetM11() / det,
            (GetM21() * GetDy() - GetDx() * GetM22()) / det,
            (-GetM11() * GetDy() + GetDx() * GetM12()) / det);
    }

    public void Reset()
    {
        Set(1d, 0d, 0d, 1d, 0d, 0d);
    }

    public Double2 Transform(Double2 point)
    {
        return new Double2(
            GetM11() * point.X + GetM21() * point.Y + GetDx(),
            GetM12() * point.X + GetM22() * point.Y + GetDy());
    }

    /// <summary>
    /// Builds a new array of the same length and leaves the input untouched; an empty input gives
    /// an empty result.
    /// </summary>
    public Double2[] Transform(Double2[] points)
    {
        Double2[] result = new Double2[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            result[i] = Transform(points[i]);
        }
        return result;
    }
}
