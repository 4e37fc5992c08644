/*
 * Holds a Revit color and an integer color index for an override, with equality and a text form
 * that treat a missing or invalid color as "no color".
 */
using Autodesk.Revit.DB;

public sealed class ColorOverride
{
    private int colorIndex;

    private Color color;

    public int GetColorIndex()
    {
        return this.colorIndex;
    }

    public void SetColorIndex(int value)
    {
        this.colorIndex = value;
    }

    public Color GetColor()
    {
        return this.color;
    }

    public void SetColor(Color value)
    {
        this.color = value;
    }

    /// <summary>
    /// Two overrides with no color (including null overrides) count as equal without comparing
    /// indexes; if only one has a color the result is false; otherwise the validity flag, the index
    /// and all three channels must match.
    /// </summary>
    public static bool AreEqual(ColorOverride a, ColorOverride b)
    {
        Color k = a?.GetColor();
        if ((object)k == null)
        {
            Color b2 = b?.GetColor();
            if ((object)b2 == null)
            {
                return true;
            }
        }

        return (object)a?.GetColor() != null && (object)b?.GetColor() != null && a.GetColor().IsValid == b.GetColor().IsValid && a.GetColorIndex() == b.GetColorIndex() && a.GetColor().Red == b.GetColor()
                   .Red && a.GetColor().Green == b.GetColor().Green && a.GetColor().Blue == b.GetColor().Blue;
    }

    public bool IsValid()
    {
        return (object)this.GetColor() != null && this.GetColor().IsValid;
    }

    public override string ToString()
    {
        // A missing or invalid color prints -1 per channel, giving "[Color = (-1, -1, -1)]".
        string format = string.Format("[Color = ({0}, {1}, {2})]", 
            (object)this.GetColor() == null || !this.GetColor().IsValid ? -1 : this.GetColor().Red, 
            (object)this.GetColor() == null || !this.GetColor().IsValid ? -1 : this.GetColor().Green, 
            (object)this.GetColor() == null || !this.GetColor().IsValid ? -1 : this.GetColor().Blue);
        return format;
    }
}
