/*
 * Three separate lists of T, named primary, secondary and tertiary, all null until assigned.
 */
using System.Collections.Generic;

internal sealed class TripleBuffer<T>
{
    public List<T> Primary;
    public List<T> Secondary;
    public List<T> Tertiary;
}
