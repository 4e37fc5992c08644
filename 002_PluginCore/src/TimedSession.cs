/*
 * Converts minutes to a RequestTimeout in milliseconds: 5 gives 300000.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class TimedSession : NameMatchValidator
{
	public TimedSession(string name, int minutes) : base(name)
	{
		RequestTimeout = minutes * 60 * 1000;
	}
}
