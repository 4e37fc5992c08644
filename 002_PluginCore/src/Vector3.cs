/*
 * A mutable three-float vector with indexed component access and static helpers that take vectors
 * by reference. Negate and Normalize change their argument in place. Zero is the default, all-zero
 * value.
 */
using System;
using System.Security.Permissions;

internal struct Vector3
{
    public static readonly Vector3 Zero;
    public float X;
    public float Y;
    public float Z;
    public Vector3(float x, float y, float z)
    {
        X = x;
        Y = y;
        Z = z;
    }
    /// <summary>
    /// Index 0, 1 and 2 map to X, Y and Z; any other index throws IndexOutOfRangeException on get
    /// and on set.
    /// </summary>
    public float this[
        int index]
    {
        get
        {
            if (index == 0)
            {
                return X;
            }
            if (index == 1)
            {
                return Y;
            }
            if (index == 2)
            {
                return Z;
            }
            throw new System.IndexOutOfRangeException();
        }
        set
        {
            if (index == 0)
            {
                X = value;
                return;
            }
            if (index == 1)
            {
                Y = value;
                return;
            }
            if (index == 2)
            {
                Z = value;
                return;
            }
            throw new System.IndexOutOfRangeException();
        }
    }
    public static void Subtract(
        ref Vector3 left,
        ref Vector3 right,
        out Vector3 result)
    {
        // Each component is written after its own inputs are read. For example (5,2,1) minus
        // (1,1,1) gives (4,1,0), even when result is the same variable as left.
        result.X = left.X - right.X;
        result.Y = left.Y - right.Y;
        result.Z = left.Z - right.Z;
    }
    public static void Negate(
        ref Vector3 vector)
    {
        vector.X = -vector.X;
        vector.Y = -vector.Y;
        vector.Z = -vector.Z;
    }
    public static void Dot(
        ref Vector3 left,
        ref Vector3 right,
        out float result)
    {
        result = left.X * right.X + left.Y * right.Y + left.Z * right.Z;
    }
    public static void Normalize(
        ref Vector3 vector)
    {
        // For (3,0,4) the squared length is 25, the scale 1/5, and the result (0.6,0,0.8). A zero
        // vector gives an infinite scale and NaN components.
        float scale = vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z;
        scale = 1f / (float)System.Math.Sqrt(scale);
        vector.X *= scale;
        vector.Y *= scale;
        vector.Z *= scale;
    }
    public static int LargestAxis(
        ref Vector3 vector)
    {
        // Ties keep the lower axis. For (1,-3,2), |Y|=3 beats |X|=1 giving axis 1, and |Z|=2 does
        // not beat 3, so 1 is returned.
        int axis = 0;
        if (System.Math.Abs(vector.Y) > System.Math.Abs(
        vector.X))
        {
            axis = 1;
        }
        if (System.Math.Abs(vector.Z) > System.Math.Abs(axis == 0 ? vector.X : vector.Y))
        {
            axis = 2;
        }
        return axis;
    }
    public override string ToString()
    {
        // Components are formatted with a resolved format string.
        return string.Format(StringResolver.Decode(344128239), X, Y, Z);
    }
}
