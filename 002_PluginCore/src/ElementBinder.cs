/// <summary>
/// Sets up ViewScale from the path's extents, origin and 1000, then builds one GridKey per path
/// entry from its owner, version and Scale.
/// </summary>
internal sealed class ElementBinder : ViewScale
{
	public DrawingSnapshot owner;

	public GridKey[] items;

	public ElementBinder(DrawingSnapshot snapshot, PathBuilder path, Double2 origin) : base(path.Extents, origin, 1000)
	{
		owner = snapshot;
		items = new GridKey[path.Entries.Count];
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = new GridKey(path.Entries[i].Owner, path.Extents, Scale, path.Entries[i].Version);
		}
	}
}
