using System.Collections.Generic;

internal sealed class DocumentBundle
{
    public string? Name = null;

    public List<TypeBinding>? Files = null;

    public bool IsLocked = false;

    public bool IsHidden = false;

    public TypeBinding? PrimaryFile = null;

    public string? Path = null;
}
