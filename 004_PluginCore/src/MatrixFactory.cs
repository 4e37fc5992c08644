/*
 * Builds camera matrices: a view matrix from eye and target and a perspective projection, plus
 * conversions between focal length and field of view. Matrices use the row vector layout, with
 * translation in the fourth row.
 */
using Plugin.Interopability;
using System;

internal sealed class MatrixFactory
{
    public static AngleMath LookAt(Vector3D eye, Vector3D pos)
    {
        Vector3D direction = eye - pos;
        Vector3D x = direction.Normalize();

        // Checking the value between 0.95 and -0.95
        Vector3D up = x.Y > -0.95 && x.Y < 0.95 ? new Vector3D(0, 1, 0) : new Vector3D(1, 0, 0);
        return LookAt(eye, pos, up);
    }

    public static AngleMath LookAt(Vector3D eye, Vector3D pos, Vector3D up)
    {
        Vector3D ldir = eye - pos;
        Vector3D z = ldir.Normalize();
        Vector3D x = Vector3D.Cross(up, z).Normalize();
        // z and x are orthogonal unit vectors, so y needs no normalizing.
        Vector3D y = Vector3D.Cross(z, x);

        AngleMath transform = AngleMath.Identity();
        transform.M11 = x.X;
        transform.M12 = y.X;
        transform.M13 = z.X;
        transform.M14 = 0;
        transform.M21 = x.Y;
        transform.M22 = y.Y;
        transform.M23 = z.Y;
        transform.M24 = 0;
        transform.M31 = x.Z;
        transform.M32 = y.Z;
        transform.M33 = z.Z;
        transform.M34 = 0;
        transform.M41 = -x.Dot(eye);
        transform.M42 = -y.Dot(eye);
        transform.M43 = -z.Dot(eye);
        transform.M44 = 1;

        return transform;
    }

    public static double GetFieldOfViewAngle(double focalLength)
    {
        // A focal length of 1 gives 2·atan(1) = π/2, a 90 degree field; GetFocalLength is the
        // inverse.
        return 2d * Math.Atan(1d / focalLength);
    }

    public static double GetFocalLength(double fieldOfViewAngle)
    {
        return 1d / Math.Tan(fieldOfViewAngle * 0.5);
    }

    public static AngleMath PerspectiveFrustum(double aspectRatio, double focalLength, double near, double far)
    {
        AngleMath transform = AngleMath.Identity();

        // Example: aspect 2, focal length 1 and near 1 give top 1, right 2 and M11 = 2/4 = 0.5.
        double top = near * (1d / focalLength);
        double bottom = -top;
        double left = bottom * aspectRatio;
        double right = top * aspectRatio;

        transform.M11 = 2d * near / (right - left);
        transform.M12 = 0;
        transform.M13 = (right + left) / (right - left);
        transform.M14 = 0;
        transform.M21 = 0;
        transform.M22 = 2d * near / (top - bottom);
        transform.M23 = (top + bottom) / (top - bottom);
        transform.M24 = 0;
        transform.M31 = 0;
        transform.M32 = 0;
        // Maps view depth -near to 0 and -far to 1 after division by w, which M34 sets to -z.
        transform.M33 = -far / (far - near);
        transform.M34 = -1;
        transform.M41 = 0;
        transform.M42 = 0;
        transform.M43 = -far * near / (far - near);
        transform.M44 = 0;

        return transform;
    }
}
