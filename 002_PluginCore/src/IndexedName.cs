/// <summary>
/// Pairs a name with an integer index in one value.
/// </summary>
internal struct IndexedName
{
	public int Index;

	public string Name;

	public IndexedName(string name, int index)
	{
		Index = index;
		Name = name;
	}
}
