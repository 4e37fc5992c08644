using System.Collections.Generic;

/// <summary>
/// Model descriptor: name, code, description, child layout boxes and an info block.
/// </summary>
internal sealed class ModelInfo
{
    public string Name;
    public string Code;
    public string Description;
    public List<LayoutBox> Children;
    public InfoBlock Type;
}
