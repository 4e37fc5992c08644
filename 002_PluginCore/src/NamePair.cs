/// <summary>
/// Data container struct 
/// </summary>
	public struct NamePair
	{
		public string Primary;

		public string Secondary;

		public NamePair(string primary, string secondary)
		{
			Primary = primary;
			Secondary = secondary;
		}
	}
