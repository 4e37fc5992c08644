/*
 * Returns the largest value in a list of enum values, rejecting non-enum types and null or empty
 * lists.
 */
using System;
using System.Collections.Generic;

internal sealed class EnumHelper
{
    public static T MaxOf<T>(List<T> values)
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException(ResourceDecoder.GetString(1125815011));
        }
        if (values == null || values.Count == 0)
        {
            throw new ArgumentException(ResourceDecoder.GetString(1125814912));
        }
        T val = values[0];
        foreach (T item in values)
        {
            // Strict greater-than keeps the earliest of equal maxima.
            if (Comparer<T>.Default.Compare(item, val) > 0)
            {
                val = item;
            }
        }
        return val;
    }
}
