/*
 * Plain data holder with public fields set directly; only Metadata has an initializer, so the
 * other reference fields, Tags included, start null.
 */
using System.Collections.Generic;

[NullableContext(2)]
[Nullable(0)]
internal sealed class ScheduleItem
{
    public int Priority;
    public ScheduleItem Parent;
    public SpatialNode PrimaryLink;
    public SpatialNode SecondaryLink;
    public SceneNode Owner;
    public ItemSettings Config;
    public ValueRange Range;
    [Nullable(1)]
    public Item Metadata = new Item(0);
    public bool IsActive;
    public List<int> Tags;
}
