using System.Collections.Generic;

internal sealed class ElementSelection
{
    public string Name;
    public List<TypeDescriptor3> Items;
    public bool IsLocked;
    public bool IsVisible;
    public TypeDescriptor3 Parent;
    public string Description;
}
