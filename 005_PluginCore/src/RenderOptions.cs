/*
 * Mutable set of rendering settings exposed as get/set method pairs with no validation; threshold
 * starts at 0.15, limit at 1.16, both flags at false and offset at 0.
 */
using System.Collections.Generic;

internal sealed class RenderOptions
{
    private bool isEnabled;
    private Point3D origin;
    private bool isVisible;
    private double offset;
    private double threshold = 0.15;
    private double limit = 1.16;
    /// <summary>
    /// Each instance gets its own empty dictionary, so two options objects share one only if
    /// SetValues passes the same instance to both.
    /// </summary>
    private Dictionary<string, string> values = new Dictionary<string, string>();

    public double GetThreshold()
    {
        return threshold;
    }

    public void SetThreshold(double value)
    {
        threshold = value;
    }

    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }

    public Point3D GetOrigin()
    {
        return origin;
    }

    public void SetOrigin(Point3D value)
    {
        origin = value;
    }

    public bool GetIsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    public double GetLimit()
    {
        return limit;
    }

    public void SetLimit(double value)
    {
        limit = value;
    }

    public double GetOffset()
    {
        return offset;
    }

    public void SetOffset(double value)
    {
        offset = value;
    }

    /// <summary>
    /// Returns the stored dictionary itself, so a caller's additions change this object's values.
    /// </summary>
    public Dictionary<string, string> GetValues()
    {
        return values;
    }

    public void SetValues(Dictionary<string, string> value)
    {
        values = value;
    }
}
