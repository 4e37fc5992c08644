/*
 * Holds three rows that are checked when the matrix is built: each row must pass dsy, and rows y
 * and z must have dsn above 0.001, or ArgumentException is thrown. The rows can be read through
 * the getters but are set only by the private setters the constructor calls.
 */
using System;

internal struct Matrix3
{
    private Point3D rowX;
    private Point3D rowY;
    private Point3D rowZ;

    public Matrix3(Point3D x, Point3D y, Point3D z) : this()
    {
        if (!x.dsy() || !y.dsy() || !z.dsy())
        {
            throw new ArgumentException(string.Format(StringTable.cxg(-417491745), x, y, z));
        }

        // The bound is strict, so a z row whose dsn is exactly 0.001 is rejected, and the x row
        // gets no size check at all.
        if (z.dsn() <= 0.001 || y.dsn() <= 0.001)
        {
            throw new ArgumentException(string.Format(StringTable.cxg(-417491862), y, z));
        }

        SetRowX(x);
        SetRowY(y);
        SetRowZ(z);
    }

    public Point3D GetRowX()
    {
        return rowX;
    }

    private void SetRowX(Point3D x)
    {
        rowX = x;
    }

    public Point3D GetRowY()
    {
        return rowY;
    }

    private void SetRowY(Point3D y)
    {
        rowY = y;
    }

    public Point3D GetRowZ()
    {
        return rowZ;
    }

    private void SetRowZ(Point3D z)
    {
        rowZ = z;
    }

    public static Matrix3 Identity()
    {
        return new Matrix3(new Point3D(1d, 0d, 0d), new Point3D(0d, 1d, 0d), new Point3D(0d, 0d, 1d));
    }

    /// <summary>
    /// Repeats the dsy check on each row; a default(Matrix3) never ran the constructor, so this is
    /// the only check it gets.
    /// </summary>
    public bool IsValid()
    {
        if (GetRowX().dsy() && GetRowY().dsy())
        {
            return GetRowZ().dsy();
        }

        return false;
    }

    public override string ToString()
    {
        return string.Format(StringTable.cxg(-417491552), GetRowX(), GetRowY(), GetRowZ());
    }
}
