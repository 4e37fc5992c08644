/// <summary>
/// Kind of asset a file represents; None is zero, the default for unset fields.
/// </summary>
public enum AssetType : int
{
    None = 0,
    View = 1,
    Drawing = 2,
    Model = 3,
    IFC = 4,
}
