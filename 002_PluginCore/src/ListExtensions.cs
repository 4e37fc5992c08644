/*
 * In-place list reordering: MoveToFront shifts earlier items back one slot to bring an item first,
 * and Swap exchanges two positions.
 */
using System.Collections.Generic;

internal static class ListExtensions
{
	public static void MoveToFront<T>(this List<T> list, int startIndex)
	{
		T t = list[startIndex];
		for (int i = startIndex; i > 0; i--)
		{
			list[i] = list[i - 1];
		}
		list[0] = t;
	}

	public static void Swap<T>(this List<T> list, int index1, int index2)
	{
		T value = list[index1];
		list[index1] = list[index2];
		list[index2] = value;
	}
}
