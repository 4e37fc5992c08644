/// <summary>
/// Pairs a primary scene node with an optional fallback node, starting with no fallback and
/// enabled.
/// </summary>
[Nullable(0)]
[NullableContext(2)]
internal sealed class PluginBinding
{
    public PluginBinding(SceneNode documentElement)
    {
        this.Primary = documentElement;
        this.Fallback = null;
        this.IsEnabled = true;
    }

    public SceneNode Primary;

    public SceneNode Fallback;

    public bool IsEnabled;
}
