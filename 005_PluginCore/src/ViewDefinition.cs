/*
 * Holds a view's name, description, scale, unit and level as plain mutable state with no
 * validation. Only Name is a property; the others use Get and Set method pairs.
 */
using PluginCore.RPC;

public sealed class ViewDefinition
{
    private string name;
    private string description;
    /// <summary>
    /// Stays 0 until SetScale is called.
    /// </summary>
    private double scale;
    private string unit;
    private ViewLevel level;

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string GetDescription()
    {
        return description;
    }

    public void SetDescription(string value)
    {
        description = value;
    }

    public double GetScale()
    {
        return scale;
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    public string GetUnit()
    {
        return unit;
    }

    public void SetUnit(string value)
    {
        unit = value;
    }

    public ViewLevel GetLevel()
    {
        return level;
    }

    public void SetLevel(ViewLevel value)
    {
        level = value;
    }
}
