using System;

/// <summary>
/// The three refusals of the box server that ExceptionThrowingComparer.IsHandledError turns into
/// typed exceptions, each carrying the server's description as its message.
/// </summary>
public class FirstMatchException : Exception
{
	public FirstMatchException(string message) : base(message)
	{
	}
}

public class SecondMatchException : Exception
{
	public SecondMatchException(string message) : base(message)
	{
	}
}

public class ThirdMatchException : Exception
{
	public ThirdMatchException(string message) : base(message)
	{
	}
}
