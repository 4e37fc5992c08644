/*
 * Orthographic camera location: LocationBase keeps the frame and optional elevation, and this type
 * adds a view distance that must be positive.
 */
using System;

#nullable disable

/// <summary>正交相机位置</summary>
internal sealed class OrthographicCamera : LocationBase
{
    public double Distance;

    public OrthographicCamera(CameraFrame frame, double? elevation, double distance) : base(frame, elevation)
    {
        // Zero and negative distances throw before the field is set.
        if (distance <= 0d)
        {
            throw new ArgumentException(StringResolver.Decode(344113745));
        }
        Distance = distance;
    }

    protected override LocationBase.Descriptor CreateDescriptor()
    {
        return LocationBase.Descriptor.Orthographic;
    }

    protected override string GetTypeName()
    {
        return StringResolver.Decode(344113761);
    }
}
