using System;
using System.Collections.Generic;
using System.Text;

internal sealed class RowBuilder
{
  private readonly StringBuilder builder = new StringBuilder();

  /// <summary>
  ///   Temporary store for a string off the builder (StringBuilder).
  /// </summary>
  private string storedText = string.Empty;

  private readonly List<string> lines = new List<string>();


  public RowBuilder()
  {
  }

  public RowBuilder Write(string str)
  {
    // Every field ends with a tab, so the separator trails the line until FinishLine trims it.
    builder.Append(str).Append('\t');
    return this;
  }

  public RowBuilder Write(float value)
  {
    // Writes the raw IEEE bits of the float as an integer instead of decimal text, so the value
    // round-trips exactly; for example, 1.0f has the bits 0x3F800000.
    var bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
    Write(bits.ToString(ResourceDecoder.GetString(1125816894)));
    return this;
  }

  public RowBuilder Write(double value)
  {
    // Doubles are narrowed to float first, so any precision beyond float is lost.
    Write((float)value);
    return this;
  }

  public RowBuilder Write(int value)
  {
    // The byte round-trip leaves an int unchanged, so ints use the same text format as float bits.
    var bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
    Write(bits.ToString(ResourceDecoder.GetString(1125816894)));
    return this;
  }

  public RowBuilder Write(uint value) {
      var bits = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
      Write(bits.ToString(ResourceDecoder.GetString(1125816894)));
      return this;
  }

  public RowBuilder Write(ushort value)
  {
    var bits = BitConverter.ToUInt16(BitConverter.GetBytes(value), 0);
    Write(bits.ToString(ResourceDecoder.GetString(1125816869)));
    return this;
  }

  public RowBuilder Write(bool b)
  {
    // A flag is written as one of two fixed strings, never as "True" or "False".
    string s = b ? ResourceDecoder.GetString(1125785054) : ResourceDecoder.GetString(1125795015);
    Write(s);
    return this;
  }

  public RowBuilder Write(Double2 v)
  {
    // A point always takes two fields, X then Y.
    Write(v.X);
    Write(v.Y);
    return this;
  }

  public RowBuilder Write(AffineTransform v)
  {
      // The order of these six fields is the row format; reordering them changes what a reader
      // sees.
      Write(v.GetM11());
      Write(v.GetM12());
      Write(v.GetM21());
      Write(v.GetM22());
      Write(v.GetOffsetX());
      Write(v.GetOffsetY());
      return this;
  }

  public RowBuilder Write(byte[] bytes)
  {
    // An empty array gives an empty field, and a null array makes Convert.ToBase64String throw.
    var base64 = Convert.ToBase64String(bytes);
    Write(base64);
    return this;
  }

  /// <summary>
  ///   Collection of lists processing function.
  /// </summary>
  /// <typeparam name="T">Type of item to be processed.</typeparam>
  /// <param name="list">A list of type T.</param>
  /// <param name="action">The type of action to execute.</param>
  /// <returns>RowBuilder instance.</returns>
  private RowBuilder WriteCollection<T>(List<T> list, Func<T, RowBuilder> action)
  {
    // The count comes before the items so a reader knows how many follow. Nested lists write their
    // own counts, so [[p]] writes 1, 1, X, Y.
    Write(list.Count);

    foreach (var item in list) action(item);

    return this;
  }

  public RowBuilder Write(List<Double2> v)
  {
      return WriteCollection(v, Write);
  }

  public RowBuilder Write(List<string> v) {
      return WriteCollection(v, Write);
  }

  public RowBuilder Write(List<uint> v) {
      return WriteCollection(v, Write);
  }

  public RowBuilder Write(List<ushort> v) {
      return WriteCollection(v, Write);
  }

  public RowBuilder Write(List<int> v) {
        return WriteCollection(v, Write);
  }

  /// <summary>
  ///   Collection of dictionaries processing function.
  /// </summary>
  /// <typeparam name="T">Type of key to be processed.</typeparam>
  /// <typeparam name="U">Type of value to be processed.</typeparam>
  /// <param name="dict">A dictionary of type T and U.</param>
  /// <param name="funcKey">The type of action to execute against the key.</param>
  /// <param name="funcValue">The type of action to execute against the value.</param>
  /// <returns>RowBuilder instance.</returns>
  private RowBuilder WriteDictionary<T, U>(Dictionary<T, U> dict, Func<T, RowBuilder> funcKey, Func<U, RowBuilder> funcValue) {
      // The count is of fields, not entries: two pairs write 4.
      Write(dict.Count * 2);
      foreach (var i in dict)
      {
          funcKey(i.Key);
          funcValue(i.Value);
      }
      
      return this;
  }

  public RowBuilder Write(Dictionary<string, string> v) {
      return WriteDictionary(v, Write, Write);
  }

  public RowBuilder Write(List<List<int>> v) {
      return WriteCollection(v, Write);
  }

  public RowBuilder Write(List<List<Double2>> v) {
      return WriteCollection(v, Write);
  }

  public RowBuilder Write(List<List<List<Double2>>> v) {
      return WriteCollection(v, Write);
  }

  /// <summary>
  ///   Add current content from the builder and create a new entry for further append.
  /// </summary>
  /// <returns>RowBuilder instance.</returns>
  public RowBuilder FinishLine() {
      // TrimEnd removes the trailing tab, but also any trailing whitespace that ends the last
      // field.
      lines.Add(builder.ToString().TrimEnd());
      builder.Clear();
      return this;
  }

  public RowBuilder InsertLineAt(int a) {
      // Unlike FinishLine, this does not trim, so the inserted line keeps its trailing tab. The
      // index must lie between 0 and the line count.
      lines.Insert(a, builder.ToString());
      builder.Clear();
      return this;
  }

  /// <summary>
  ///   Return the complete string built from the collected lines.
  /// </summary>
  /// <returns>String value of RowBuilder instance.</returns>
  public string ToText() {
      var text = new StringBuilder();
      foreach (var line in lines) {
          // AppendLine adds Environment.NewLine after every line, including the last.
          text.AppendLine(line);
      }
      return text.ToString();
  }

  /// <summary>
  ///   Store the current builder value into a temporary storage (storedText).
  /// </summary>
  /// <returns>RowBuilder instance.</returns>
  public RowBuilder Save()
  {
    // Only one text is kept, so a second Save overwrites the first.
    storedText = builder.ToString();
    builder.Clear();
    return this;
  }

  /// <summary>
  ///   Append the stored value from storedText to the builder and reset storedText.
  /// </summary>
  /// <returns>RowBuilder instance.</returns>
  public RowBuilder Restore()
  {
    // Anything built since Save is discarded, not merged.
    builder.Clear();
    builder.Append(storedText);
    storedText = string.Empty;
    return this;
  }

  /// <summary>
  ///   Clear the builder (StringBuilder).
  /// </summary>
  /// <returns>RowBuilder instance.</returns>
  public RowBuilder Reset()
  {
    builder.Clear();
    return this;
  }
}
