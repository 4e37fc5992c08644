/// <summary>
/// Get and set a single token string.
/// </summary>
internal interface IStringStore
{
    string GetToken();
    void SetToken(string token);
}
