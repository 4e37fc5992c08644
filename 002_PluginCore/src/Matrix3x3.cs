/*
 * Holds a 3×3 transform in a nine-float array, with each column's three entries stored one after
 * another, and offers factories for scale, rotation and translation, combines them by
 * multiplication, and maps points and vectors with the result. Points are treated as (X, Y, 1)
 * column vectors, and the output is divided by the computed w. Getters, setters and equality all
 * read the same array, and ToArray and FromArray copy it in and out.
 */
using System;

/// <summary>
/// 3×3 matrix for 2D homogeneous transforms.
/// Storage order: M11, M21, M31, M12, M22, M32, M13, M23, M33.
/// </summary>
internal struct Matrix3x3
{
    /// <summary>
    /// Because this is an array reference inside a struct, copies of a Matrix3x3 share one array,
    /// so a setter called on one copy is seen by every copy.
    /// </summary>
    private float[] values;

    public Matrix3x3(float m11, float m21, float m31, float m12, float m22, float m32, float m13, float m23, float m33)
    {
        values = new float[] { m11, m21, m31, m12, m22, m32, m13, m23, m33 };
    }

    public static Matrix3x3 Zero()
    {
        return new Matrix3x3(0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f);
    }

    public static Matrix3x3 Identity()
    {
        return new Matrix3x3(1f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 1f);
    }

    public override int GetHashCode()
    {
        // A default struct has no array, so its hash is 0.
        if (values == null)
            return 0;
        int hash = 17;
        for (int i = 0; i < values.Length; i++)
            hash = hash * 31 + values[i].GetHashCode();
        return hash;
    }

    public override bool Equals(object obj)
    {
        if (!(obj is Matrix3x3))
            return false;
        return this == (Matrix3x3)obj;
    }

    public static bool operator ==(Matrix3x3 left, Matrix3x3 right)
    {
        for (int i = 0; i < 9; i++)
        {
            // Entries are compared with exact float equality, with no tolerance.
            if (left.values[i] != right.values[i])
                return false;
        }
        return true;
    }

    public static bool operator !=(Matrix3x3 left, Matrix3x3 right)
    {
        return !(left == right);
    }

    public float[] ToArray()
    {
        // Cloning keeps callers from changing this matrix through the returned array.
        return (float[])values.Clone();
    }

    public static Matrix3x3 FromArray(float[] array)
    {
        // Any length other than nine throws an ArgumentException whose message comes from
        // StringResolver.
        if (array.Length != 9)
            throw new ArgumentException(StringResolver.Decode(344112117));
        return new Matrix3x3 { values = (float[])array.Clone() };
    }

    public float GetM11() { return values[0]; }
    public void SetM11(float value) { values[0] = value; }

    public float GetM21() { return values[1]; }
    public void SetM21(float value) { values[1] = value; }

    public float GetM31() { return values[2]; }
    public void SetM31(float value) { values[2] = value; }

    public float GetM12() { return values[3]; }
    public void SetM12(float value) { values[3] = value; }

    public float GetM22() { return values[4]; }
    public void SetM22(float value) { values[4] = value; }

    public float GetM32() { return values[5]; }
    public void SetM32(float value) { values[5] = value; }

    public float GetM13() { return values[6]; }
    public void SetM13(float value) { values[6] = value; }

    public float GetM23() { return values[7]; }
    public void SetM23(float value) { values[7] = value; }

    public float GetM33() { return values[8]; }
    public void SetM33(float value) { values[8] = value; }

    /// <summary>
    /// The product applies left first and right second. For example, CreateScale(2,2) *
    /// CreateTranslation(5,0) maps (1,0) to (7,0).
    /// </summary>
    public static Matrix3x3 operator *(Matrix3x3 left, Matrix3x3 right)
    {
        Matrix3x3 result = Zero();
        for (int col = 0; col < 3; col++)
        {
            for (int row = 0; row < 3; row++)
            {
                for (int k = 0; k < 3; k++)
                {
                    // The loops read each array as row-major, which is the transpose of the
                    // column-wise storage, so this yields right·left in matrix terms.
                    result.values[row * 3 + col] += left.values[row * 3 + k] * right.values[col + k * 3];
                }
            }
        }
        return result;
    }

    public static Matrix3x3 CreateScale(Float2 scale)
    {
        return new Matrix3x3(scale.X, 0f, 0f, 0f, scale.Y, 0f, 0f, 0f, 1f);
    }

    public static Matrix3x3 CreateRotation(float angle)
    {
        float cos = (float)Math.Cos(angle);
        float sin = (float)Math.Sin(angle);
        // The angle is in radians, and (1,0) maps to (cos, sin).
        return new Matrix3x3(cos, sin, 0f, -sin, cos, 0f, 0f, 0f, 1f);
    }

    public static Matrix3x3 CreateTranslation(Float2 offset)
    {
        // The offset sits in M13 and M23, which Transform adds as the constant terms.
        return new Matrix3x3(1f, 0f, 0f, 0f, 1f, 0f, offset.X, offset.Y, 1f);
    }

    public Float2 Transform(Double2 point)
    {
        double x = values[0] * point.X + values[3] * point.Y + values[6];
        double y = values[1] * point.X + values[4] * point.Y + values[7];
        // The w value is 1 for scale, rotation and translation, and a zero divisor yields infinite
        // or NaN coordinates.
        double w = 1d / (values[2] * point.X + values[5] * point.Y + values[8]);
        return new Float2((float)(x * w), (float)(y * w));
    }

    public Float2 Transform(Float2 point)
    {
        float x = values[0] * point.X + values[3] * point.Y + values[6];
        float y = values[1] * point.X + values[4] * point.Y + values[7];
        float w = 1f / (values[2] * point.X + values[5] * point.Y + values[8]);
        return new Float2(x * w, y * w);
    }

    public Float2 TransformVector(Float2 vector)
    {
        // Translation and w are ignored, so only scale and rotation affect a vector.
        return new Float2(values[0] * vector.X + values[3] * vector.Y, values[1] * vector.X + values[4] * vector.Y);
    }
}
