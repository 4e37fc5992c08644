/*
 * Generic holder pairing one value with string tags; the value starts as default(T), the tags as
 * an empty list, and ComVisible(false) hides the type from COM.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class TaggedValue3<T>
{
	private T value;
	private List<string> tags;
	public TaggedValue3()
	{
		this.tags = new List<string>();
	}

	public T GetValue()
	{
		return this.value;
	}

	public void SetValue(T newValue)
	{
		this.value = newValue;
	}

	public List<string> GetTags()
	{
		return this.tags;
	}

	public void SetTags(List<string> newTags)
	{
		this.tags = newTags;
	}
}
