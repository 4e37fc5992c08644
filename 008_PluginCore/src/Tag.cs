/*
 * Label with a list of string values; Values is null until assigned.
 */
using System.Collections.Generic;

internal sealed class Tag
{
    public string Label;
    public List<string> Values;
}
