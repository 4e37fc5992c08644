/// <summary>
/// Pairs an integer id with a name; note that the constructor takes the name first and the id
/// second.
/// </summary>
internal struct IdNamePair
{
	public int Id;

	public string Name;

	public IdNamePair(string name, int id)
	{
		Id = id;
		Name = name;
	}
}
