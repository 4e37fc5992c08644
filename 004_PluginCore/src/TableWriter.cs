using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

///<summary>
///<para>Writes values as rows of tab-separated text</para>
///</summary>
internal sealed class TableWriter
{
    StringBuilder m_stringbuilder = new StringBuilder(); // current row being written to

    string m_JSON = string.Empty; //saved row text

    List<string> m_backupStorage = new List<string>(); //completed rows

    /// <summary>
    /// Default constructor
    /// </summary>
    public TableWriter()
    {

    }

    #region append to primary storage

    /// <summary>
    /// Add string to the current row
    /// </summary>
    public TableWriter Write(string token)
    {
        m_stringbuilder.Append(token).Append('\t');
        return this;
    }

    /// <summary>
    /// Add float to the current row
    /// </summary>
    public TableWriter Write(float value)
    {
        // The float's bits are reinterpreted as an int and written as eight uppercase hex digits,
        // so 1.0f becomes 3F800000 and the exact value round-trips.
        int bytes = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        string converted = bytes.ToString("X8");
        Write(converted);

        return this;
    }

    /// <summary>
    /// Add double to the current row
    /// </summary>
    public TableWriter Write(double value)
    {
        // Doubles are narrowed to float before encoding, so precision beyond float is lost; 0.1 is
        // written with float precision, not double.
        Write((float)value);
        return this;
    }

    /// <summary>
    /// Add integer to the current row
    /// </summary>
    public TableWriter Write(int value)
    {
        // An int is written as its two's-complement bits, so -1 becomes FFFFFFFF and 255 becomes
        // 000000FF.
        int bytes = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        string converted = bytes.ToString("X8");
        Write(converted);

        return this;
    }

    /// <summary>
    /// Add unsigned integer to the current row
    /// </summary>
    public TableWriter Write(uint value)
    {
        uint bytes = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
        string converted = bytes.ToString("X8");
        Write(converted);

        return this;
    }

    /// <summary>
    /// Add unsigned short to the current row
    /// </summary>
    public TableWriter Write(ushort value)
    {
        ushort bytes = BitConverter.ToUInt16(BitConverter.GetBytes(value), 0);
        // Unsigned shorts take four hex digits, unlike the eight used for 32-bit values, so 255
        // becomes 00FF.
        string converted = bytes.ToString("X4");
        Write(converted);

        return this;
    }

    /// <summary>
    /// Add bool to the current row
    /// </summary>
    public TableWriter Write(bool value)
    {
       // Write(string) adds the tab that ends the field.
       Write(value ? "true" : "false");
       return this;
    }

    /// <summary>
    /// Add point to the current row
    /// </summary>
    public TableWriter Write(Point value)
    {
        Write(value.X);
        Write(value.Y);
        return this;
    }

    /// <summary>
    /// Add the six values of a record to the current row
    /// </summary>
    public TableWriter Write(Record value)
    {
        // The six record values are written in this fixed order; a reader must take them back in
        // the same order.
        Write(value.cah());
        Write(value.caj());
        Write(value.cal());
        Write(value.can());
        Write(value.cap());
        Write(value.car());
        return this;
    }

    /// <summary>
    /// Convert the list of bytes to base64 and add to the current row
    /// </summary>
    public TableWriter Write(byte[] value)
    {
        // Binary data is base64 text rather than hex so it cannot contain tabs or line breaks.
        string converted = Convert.ToBase64String(value);
        Write(converted);

        return this;
    }

    /// <summary>
    /// Write the count of a list, then each of its items
    /// </summary>
    private TableWriter WriteList<T>(List<T> list, Func<T, TableWriter> write)
    {
        // The count comes first so a reader knows how many items follow; an empty list writes only
        // the count 00000000.
        Write(list.Count);
        foreach (T item in list)
        {
            write(item);
        }

        return this;
    }

    /// <summary>
    /// Enumerate, serialize and append a list of points
    /// </summary>
    public TableWriter Write(List<Point> list)
    {            
        WriteList(list, point => Write(point));

        return this;
    }

    /// <summary>
    /// Enumerate, serialize and append a list of strings
    /// </summary>
    public TableWriter Write(List<string> list)
    {
        WriteList(list, item => Write(item));

        return this;
    }

    /// <summary>
    /// Enumerate, serialize and append a list of unsigned integers
    /// </summary>
    public TableWriter Write(List<uint> list)
    {
        WriteList(list, item => Write(item));

        return this;
    }

    /// <summary>
    /// Enumerate, serialize and append a list of unsigned shorts
    /// </summary>
    public TableWriter Write(List<ushort> list)
    {
        WriteList(list, item => Write(item));

        return this;
    }

    /// <summary>
    /// Enumerate, serialize and append a list of integers
    /// </summary>
    public TableWriter Write(List<int> list)
    {
        WriteList(list, item => Write(item));

        return this;
    }

    /// <summary>
    /// Enumerate, serialize and append a dictionary
    /// </summary>
    public TableWriter Write(Dictionary<string, string> dict)
    {
        WriteDictionary(dict, key => Write(key), value => Write(value));

        return this;
    }

    /// <summary>
    /// Write twice the count of a dictionary, then each key and value
    /// </summary>
    private TableWriter WriteDictionary<T, U>(Dictionary<T, U> dict, Func<T, TableWriter> a, Func<U, TableWriter> b)
    {
        // The count written is keys plus values, so a dictionary of three pairs writes 00000006
        // followed by six fields.
        Write(dict.Count * 2);
        dict.ToList().ForEach(item => {
            a(item.Key);
            b(item.Value);
        });

        return this;
    }

    /// <summary>
    /// Enumerate, serialize and append a list of index-triangle
    /// </summary>
    public TableWriter Write(List<List<int>> list)
    {            
        // Nested lists recurse, each level writing its own count before its items.
        WriteList(list, triangle => Write(triangle));

        return this;
    }

    /// <summary>
    /// Enumerate, serialize and append a list of point lists
    /// </summary>
    public TableWriter Write(List<List<Point>> list)
    {            
        WriteList(list, triangle => Write(triangle));

        return this;
    }

    /// <summary>
    /// Enumerate, serialize and append a list of lists of point lists
    /// </summary>
    public TableWriter Write(List<List<List<Point>>> list)
    {            
        WriteList(list, triangleList => Write(triangleList));

        return this;
    }

    #endregion

    #region append to backup storage

    /// <summary>
    /// Move the current row, trimmed, to the list of rows
    /// </summary>
    public TableWriter EndRow()
    {
        var self = this;

        // TrimEnd removes the tab that ends every field so a row does not end in a trailing
        // separator.
        m_backupStorage.Add(self.m_stringbuilder.ToString().TrimEnd()); 
        self.m_stringbuilder.Clear();
        return this;
    }

    /// <summary>
    /// Insert the current row into the list of rows at the given index
    /// </summary>
    public TableWriter InsertRow(int index)
    {
        // Unlike EndRow, the inserted row is not trimmed and keeps its trailing tab; the index
        // must be between zero and the row count or List.Insert throws.
        m_backupStorage.Insert(index, this.m_stringbuilder.ToString());
        m_stringbuilder.Clear();
        return this;
    }

    /// <summary>
    /// Return all rows, one per line
    /// </summary>
    public string ToText()
    {
        StringBuilder str = new StringBuilder();

        foreach (string cur in m_backupStorage)
        {
            str.AppendLine(cur);
        }

        return str.ToString();
    }

    /// <summary>
    /// Save the current row aside and clear it
    /// </summary>
    public TableWriter Save()
    {
        // Only one row can be held aside; a second Save overwrites the first.
        m_JSON = m_stringbuilder.ToString();
        m_stringbuilder.Clear();

        return this;
    }

    /// <summary>
    /// Recall the last saved row to the buffer
    /// </summary>
    public TableWriter Restore()
    {
        m_stringbuilder.Clear();
        // Restore replaces whatever is in the current row, and the saved text is cleared so a
        // second Restore yields an empty row.
        m_stringbuilder.Append(m_JSON);
        m_JSON = string.Empty;

        return this;
    }

    /// <summary>
    /// Clear the current row
    /// </summary>
    public TableWriter Clear()
    {
        var self = this;
        self.m_stringbuilder.Clear();
        return self;
    }

    #endregion
}
