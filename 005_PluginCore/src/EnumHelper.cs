/*
 * Returns the largest value in a list of enum values, throwing ArgumentException for a non-enum
 * type or for a null or empty list.
 */
using System;
using System.Collections.Generic;

internal sealed class EnumHelper
{
    public static T MaxEnum<T>(List<T> items)
    {
        T maxItem = default(T);

        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException("Type must be an enum");
        }

        if (items == null || items.Count == 0)
        {
            throw new ArgumentException("List cannot be empty");
        }

        T maxCondition = items[0];

        foreach (T item in items)
        {
            maxItem = item;
            // Comparer<T>.Default orders enums by underlying value; for [B=2, A=1, C=3] the result
            // is C.
            if (Comparer<T>.Default.Compare(maxItem, maxCondition) > 0)
            {
                maxCondition = maxItem;
            }
        }

        return maxCondition;
    }
}
