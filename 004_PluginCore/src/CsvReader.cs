/*
 * Splits comma-separated text into fields, one record per call, and reuses the caller's list.
 * ReadFields takes a line, applies the empty-line behavior, then walks the line with a shared
 * cursor. It sends each field to the quoted or the unquoted reader, and the quoted reader may pull
 * in more lines. Dispose closes the reader, including one opened from a path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Reads delimited text one record at a time
/// </summary>
internal sealed partial class CsvReader : TwoCharBuffer, IDisposable
{
    private TextReader m_reader;
    private string m_line;
    /// <summary>
    /// Cursor into m_line that all three reading methods share; ReadFields skips the delimiter
    /// after each field.
    /// </summary>
    private int m_position;
    private EmptyLineBehavior m_options;

    /// <summary>
    /// Read records from a text reader
    /// </summary>
    public CsvReader(TextReader reader, EmptyLineBehavior options = EmptyLineBehavior.NoColumns)
    {
        m_reader = reader;
        m_options = options;
        // Comma-delimited fields, quoted with double quotes.
        buffer = new[] { ',', '"' };
    }

    /// <summary>
    /// Read records from the file at the given path
    /// </summary>
    public CsvReader(string path, EmptyLineBehavior options = EmptyLineBehavior.NoColumns)
    {
        m_reader = new StreamReader(path);
        m_options = options;
        buffer = new[] { ',', '"' };
    }

    /// <summary>
    /// Read the fields of the next record into the given list
    /// </summary>
    /// <returns>false when there are no more records</returns>
    public bool ReadFields(List<string> columns)
    {
        if (columns == null)
            throw new ArgumentNullException("columns");

        // Loops only so that Ignore can skip empty lines; a null line means the end of input.
        while (true)
        {
            m_line = m_reader.ReadLine();
            m_position = 0;
            if (m_line == null)
                return false;

            if (m_line.Length == 0)
            {
                switch (m_options)
                {
                    case EmptyLineBehavior.NoColumns:
                        columns.Clear();
                        return true;
                    case EmptyLineBehavior.Ignore:
                        continue;
                    case EmptyLineBehavior.EndOfFile:
                        return false;
                }
            }
            break;
        }

        // Example: a,"b""c", gives a, then b"c, then a trailing empty field, because the last
        // comma leaves the cursor at the line end and the unquoted reader returns an empty string
        // there.
        int index = 0;
        while (true)
        {
            string column;
            if (m_position < m_line.Length && m_line[m_position] == GetSecondChar())
                column = ReadQuotedColumn();
            else
                column = ReadUnquotedColumn();

            // Entries are overwritten in place, and any left over from a longer earlier record are
            // removed after the loop.
            if (index < columns.Count)
                columns[index] = column;
            else
                columns.Add(column);
            index++;

            // m_line is null when a quoted field ran to the end of input.
            if (m_line == null || m_position == m_line.Length)
                break;
            m_position++;
        }

        if (index < columns.Count)
            columns.RemoveRange(index, columns.Count - index);

        return true;
    }

    private string ReadQuotedColumn()
    {
        m_position++;
        StringBuilder builder = new StringBuilder();

        while (true)
        {
            // A quoted field can go on to the next line, and the line break is stored as
            // Environment.NewLine. If input ends first, the text read so far is returned without a
            // closing quote.
            if (m_position == m_line.Length)
            {
                m_line = m_reader.ReadLine();
                m_position = 0;
                if (m_line == null)
                    return builder.ToString();
                builder.Append(Environment.NewLine);
                continue;
            }

            if (m_line[m_position] == GetSecondChar())
            {
                int next = m_position + 1;
                if (next >= m_line.Length || m_line[next] != GetSecondChar())
                    break;
                m_position++;
            }
            builder.Append(m_line[m_position++]);
        }

        // Text after the closing quote, up to the next delimiter, is kept, so "ab"cd gives abcd.
        if (m_position < m_line.Length)
        {
            m_position++;
            builder.Append(ReadUnquotedColumn());
        }

        return builder.ToString();
    }

    private string ReadUnquotedColumn()
    {
        int start = m_position;
        m_position = m_line.IndexOf(GetFirstChar(), m_position);
        if (m_position == -1)
            m_position = m_line.Length;

        if (m_position > start)
            return m_line.Substring(start, m_position - start);
        return string.Empty;
    }

    public void Dispose()
    {
        m_reader.Dispose();
    }
}
