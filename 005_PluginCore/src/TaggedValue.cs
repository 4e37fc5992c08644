/*
 * Holds one value of any type next to a list of string tags, both read and replaced through method
 * pairs; the tag list starts out empty.
 */
using PluginCore;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class TaggedValue<T0>
{
    private T0 value;
    private System.Collections.Generic.List<string> tags = new System.Collections.Generic.List<string>();

    public T0 GetValue()
    {
        return value;
    }

    public void SetValue(T0 newValue)
    {
        value = newValue;
    }

    /// <summary>
    /// Returns the stored list instance, so a caller's edits change this object's tags.
    /// </summary>
    public System.Collections.Generic.List<string> GetTags()
    {
        return tags;
    }

    public void SetTags(System.Collections.Generic.List<string> newTags)
    {
        tags = newTags;
    }
}
