using System.Collections.Generic;

[Nullable(new byte[]
{
    0, 1
}
)]
[NullableContext(1)]
internal sealed class TextLineList : List<NodeValue>
{
    public override string ToString()
    {
        string text = string.Empty;
        foreach (NodeValue value in this)
        {
            // The separator is appended after every item, including the last one. An empty list
            // gives an empty string.
            text = text + value.ToString() + ResourceStrings.GetString(445983091);
        }

        return text;
    }
}
