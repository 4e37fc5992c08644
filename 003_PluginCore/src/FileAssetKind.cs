/// <summary>
/// Classifies a file asset; None is zero, so an unset value defaults to it.
/// </summary>
public enum FileAssetKind
{
    None = 0,
    View = 1,
    Drawing = 2,
    Model = 3,
    IFC = 4
}
