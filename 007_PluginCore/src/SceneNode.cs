/// <summary>
/// Holds a RoundedPoint and its ScheduleItem owner; a new node's First and Last refer to itself,
/// and Cache starts null.
/// </summary>
[Nullable(0)]
[NullableContext(1)]
internal sealed class SceneNode
{
	public RoundedPoint Data;
	[Nullable(2)]
	public SceneNode First;
	public SceneNode Last;
	public ScheduleItem Owner;
	[Nullable(2)]
	public PluginBinding Cache;

	public SceneNode(RoundedPoint data, ScheduleItem owner)
	{
		Data = data;
		Owner = owner;
		First = this;
		Last = this;
		Cache = null;
	}
}
