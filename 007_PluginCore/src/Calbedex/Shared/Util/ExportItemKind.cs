// Moved out of Calbedex_ApiRef.cs.

public enum ExportItemKind
{
    None,
    View,
    Drawing,
    Model,
    IFC
}
