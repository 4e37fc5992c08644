/// <summary>
/// Attribute specifying a key and a value on the assembly.
/// </summary>
/// <seealso cref="System.Attribute" />
[System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyMetadataAttribute : System.Attribute
{
    /// <summary>
    /// AllowMultiple lets one assembly carry several key/value pairs. Both values are fixed at
    /// construction and returned as given, null included.
    /// </summary>
    private readonly string key;
    private readonly string value;

    /// <summary>
    /// Initializes a new instance of the <see cref="AssemblyMetadataAttribute"/> class.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    public AssemblyMetadataAttribute(string key, string value)
    {
        this.key = key;
        this.value = value;
    }

    /// <summary>
    /// Gets the key.
    /// </summary>
    /// <value>The key.</value>
    public string Key => key;
    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <value>The value.</value>
    public string Value => value;
}
