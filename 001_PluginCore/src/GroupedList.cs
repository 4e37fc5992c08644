using System.Collections.Generic;

internal sealed class GroupedList<T>
{
    public List<T> Primary;
    public List<T> Secondary;
    public List<T> Tertiary;
}
