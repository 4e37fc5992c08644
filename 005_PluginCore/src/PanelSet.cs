/// <summary>
/// Holds a public array created with room for three Panel entries.
/// </summary>
public sealed class PanelSet
{

    public Panel[] panels = new Panel[3];
}
