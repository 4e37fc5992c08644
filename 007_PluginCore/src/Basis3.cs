/*
 * Holds three axis vectors as a basis. The constructor validates them once and stores them through
 * private setters. The axis getters, IsValid and ToString only read them back. Identity builds the
 * standard unit axes.
 */
using System;

internal struct Basis3
{
    private Vector3D x;
    private Vector3D y;
    private Vector3D z;

    public Basis3(Vector3D x, Vector3D y, Vector3D z) : this()
    {
        if (!x.IsFinite() || !y.IsFinite() || !z.IsFinite())
        {
            throw new ArgumentException(string.Format(@"Incorrect vector x={0}; y={1}; z={2}", x, y, z));
        }

        // Only y and z must be longer than 0.001; x is checked for finiteness alone. So a zero x
        // is accepted, while z = (0, 0, 0.0005) throws.
        if (z.Length() <= 0.001 || y.Length() <= 0.001)
        {
            throw new ArgumentException(string.Format(@"Incorrect vector y={0}; z={1}", y, z));
        }
        SetX(x);
        SetY(y);
        SetZ(z);
    }

    public Vector3D FirstAxis()
    {
        return x;
    }

    private void SetX(Vector3D xPart)
    {
        x = xPart;
    }

    public Vector3D SecondAxis()
    {
        return y;
    }

    private void SetY(Vector3D yPart)
    {
        y = yPart;
    }

    public Vector3D ThirdAxis()
    {
        return z;
    }

    private void SetZ(Vector3D zPart)
    {
        z = zPart;
    }

    public static Basis3 Identity()
    {
        return new Basis3(new Vector3D(1, 0, 0), new Vector3D(0, 1, 0), new Vector3D(0, 0, 1));
    }

    public bool IsValid()
    {
        return FirstAxis().IsFinite() && SecondAxis().IsFinite() && ThirdAxis().IsFinite();
    }

    public override string ToString()
    {
        return string.Format(@"X:{0}; Y:{1}; Z:{2};", FirstAxis(), SecondAxis(), ThirdAxis());
    }
}
