/*
 * In-place List<T> helpers: RotateRight moves the element at index to position 0 and shifts the
 * earlier ones one place right, and SwapAt exchanges two positions.
 */
using System.Collections.Generic;

internal static class ListExtensions
{
  public static void RotateRight<T>(this List<T> list, int index)
  {
    var item = list[index];
    for (int i = index; i > 0; i--) list[i] = list[i - 1];
    list[0] = item;
  }

  public static void SwapAt<T>(this List<T> list, int index1, int index2)
  {
    var item = list[index1];
    list[index1] = list[index2];
    list[index2] = item;
  }
}
