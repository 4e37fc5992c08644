/// <summary>
/// Subclasses must assign buffer with at least two elements before the accessors are used.
/// </summary>
internal abstract class TwoCharBuffer
{
	public char GetFirstChar()
	{
		char result = this.buffer[0];
		return result;
	}

	public void SetFirstChar(char value)
	{
		this.buffer[0] = value;
	}

	public char GetSecondChar()
	{
		char result = this.buffer[1];
		return result;
	}

	public void SetSecondChar(char value)
	{
		this.buffer[1] = value;
	}

	protected char[] buffer;
}
