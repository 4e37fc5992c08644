public enum ExportItemKind
{
    None,
    View,
    Drawing,
    Model,
    IFC
}
