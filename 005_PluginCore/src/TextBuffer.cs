/// <summary>
/// Reads and writes the first two chars of a buffer that subclasses must allocate with at least two
/// elements.
/// </summary>
internal abstract class TextBuffer
{
	protected char[] buffer;

	public char GetFirstChar()
	{
		return this.buffer[0];
	}

	public void SetFirstChar(char c)
	{
		this.buffer[0] = c;
	}

	public char GetSecondChar()
	{
		return this.buffer[1];
	}

	public void SetSecondChar(char c)
	{
		this.buffer[1] = c;
	}
}
