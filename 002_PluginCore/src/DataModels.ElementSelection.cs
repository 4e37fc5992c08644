using System.Collections.Generic;

internal sealed class ElementSelection
{
    public string Name;
    public List<TypeBinding> Items;
    public bool IsLocked;
    public bool IsVisible;
    public TypeBinding Parent;
    public string Description;
}
