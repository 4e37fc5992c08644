/// <summary>
/// A sheet's preview image as SheetRecord carries it; no caller reads its content yet.
/// </summary>
internal sealed class Thumbnail
{
}
