/// <summary>
/// Exposes the first two slots of a char array, which subclasses must assign before any accessor is
/// used.
/// </summary>
internal abstract class TwoCharBuffer
{
	public char GetFirstChar()
	{
		return this.buffer[0];
	}

	public void SetFirstChar(char value)
	{
		this.buffer[0] = value;
	}

	public char GetSecondChar()
	{
		return this.buffer[1];
	}

	public void SetSecondChar(char value)
	{
		this.buffer[1] = value;
	}

	protected char[] buffer;
}
