internal sealed class LabelHolder : IAuthTokenStore
{
	private string token;

	[System.Runtime.CompilerServices.SpecialName]
	public string GetToken()
	{
		return token;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetToken(string a)
	{
		token = a;
	}
}
