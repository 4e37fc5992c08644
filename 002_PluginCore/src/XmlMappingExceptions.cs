using System;

/// <summary>
/// XmlObjectMapper: a required element is missing from the XML being read.
/// </summary>
public sealed class MissingNodeException : Exception
{
    public MissingNodeException(string message) : base(message)
    {
    }
}

/// <summary>
/// XmlObjectMapper: an element's text does not convert to the value type asked for.
/// </summary>
public sealed class InvalidValueException : Exception
{
    public InvalidValueException(string message) : base(message)
    {
    }
}
