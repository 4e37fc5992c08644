using System;

internal struct Matrix3
{
    private Point3D rowX;
    private Point3D rowY;
    private Point3D rowZ;

    /// <summary>
    /// Rejects any row that is not finite and any y or z whose length is at most 0.001; x is not checked by
    /// length.
    /// </summary>
    public Matrix3(Point3D x, Point3D y, Point3D z) : this()
    {
        if (x.IsNonFinite() || y.IsNonFinite() || z.IsNonFinite())
        {
            throw new ArgumentException(string.Format(StringTable.cxg(-417491745), x, y, z));
        }

        if (z.Length() <= 0.001 || y.Length() <= 0.001)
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

    /// <summary>
    /// Unit rows along the three axes; this passes the constructor checks only if those checks
    /// accept unit vectors.
    /// </summary>
    public static Matrix3 Identity()
    {
        return new Matrix3(new Point3D(1d, 0d, 0d), new Point3D(0d, 1d, 0d), new Point3D(0d, 0d, 1d));
    }

    /// <summary>
    /// Rechecks only finiteness on each row, not the length bound the constructor enforces.
    /// </summary>
    public bool IsValid()
    {
        if (!GetRowX().IsNonFinite() && !GetRowY().IsNonFinite())
        {
            return !GetRowZ().IsNonFinite();
        }

        return false;
    }

    public override string ToString()
    {
        return string.Format(StringTable.cxg(-417491552), GetRowX(), GetRowY(), GetRowZ());
    }
}
