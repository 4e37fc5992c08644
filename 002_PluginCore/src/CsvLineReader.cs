/*
 * Reads delimited text records one line at a time and fills a caller-supplied list with each
 * record's columns. GetSecondChar acts as the quote character and GetFirstChar as the column
 * separator. ReadRecord picks a quoted or unquoted reader for each column, and both readers move
 * the shared currentLine and currentPosition cursor forward. A quoted column may pull further
 * lines from the reader. Disposing the object disposes the underlying reader, including one passed
 * in by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class CsvLineReader : TwoCharBuffer, IDisposable
{
    private TextReader reader;
    private string currentLine;
    private int currentPosition;
    private EmptyLineBehavior emptyLineBehavior;

    public CsvLineReader(TextReader reader, EmptyLineBehavior emptyLineBehavior = EmptyLineBehavior.NoColumns)
    {
        this.reader = reader;
        this.emptyLineBehavior = emptyLineBehavior;
    }

    public CsvLineReader(string path, EmptyLineBehavior emptyLineBehavior = EmptyLineBehavior.NoColumns)
    {
        reader = new StreamReader(path);
        this.emptyLineBehavior = emptyLineBehavior;
    }

    /// <summary>
    /// Reuses the caller's list: earlier entries are overwritten in place, and any left over are
    /// removed at the end. Returns false at end of input.
    /// </summary>
    public bool ReadRecord(List<string> columns)
    {
        if (columns == null)
        {
            throw new ArgumentNullException(StringResolver.Decode(344111856));
        }

        while (true)
        {
            currentLine = reader.ReadLine();
            currentPosition = 0;
            if (currentLine == null)
            {
                return false;
            }
            // An empty line under any other enum value falls through and is parsed as a single
            // empty column.
            if (currentLine.Length == 0)
            {
                switch (emptyLineBehavior)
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

        int columnIndex = 0;
        while (true)
        {
            string column;
            // Only a quote at the very start of a column starts quoted mode. A quote later in the
            // column stays as literal text.
            if (currentPosition < currentLine.Length && currentLine[currentPosition] == GetSecondChar())
            {
                column = ReadQuotedColumn();
            }
            else
            {
                column = ReadUnquotedColumn();
            }

            if (columnIndex < columns.Count)
            {
                columns[columnIndex] = column;
            }
            else
            {
                columns.Add(column);
            }
            columnIndex++;

            // currentLine is null here when a quoted column ran to end of input. Otherwise the
            // cursor stands on a separator or at the end of the line.
            if (currentLine == null || currentPosition == currentLine.Length)
            {
                break;
            }
            // Skips the separator. For input "a," followed by a separator at the end, the next
            // pass reads an empty column, giving ["a", ""].
            currentPosition++;
        }

        if (columnIndex < columns.Count)
        {
            columns.RemoveRange(columnIndex, columns.Count - columnIndex);
        }
        return true;
    }

    /// <summary>
    /// Two quotes in a row become one literal quote. A single quote ends the column.
    /// </summary>
    private string ReadQuotedColumn()
    {
        currentPosition++;
        var builder = new StringBuilder();
        while (true)
        {
            // The line ran out inside quotes, so the column continues on the next line and a
            // newline is kept between the parts. At end of input, the text read so far is
            // returned.
            if (currentPosition == currentLine.Length)
            {
                currentLine = reader.ReadLine();
                currentPosition = 0;
                if (currentLine == null)
                {
                    return builder.ToString();
                }
                builder.Append(Environment.NewLine);
                continue;
            }
            if (currentLine[currentPosition] == GetSecondChar())
            {
                int next = currentPosition + 1;
                if (next >= currentLine.Length || currentLine[next] != GetSecondChar())
                {
                    break;
                }
                currentPosition++;
            }
            builder.Append(currentLine[currentPosition++]);
        }

        // The cursor is on the closing quote. Any text after it, up to the next separator, is
        // appended as is, so a quoted "ab" followed by x yields abx.
        if (currentPosition < currentLine.Length)
        {
            currentPosition++;
            builder.Append(ReadUnquotedColumn());
        }
        return builder.ToString();
    }

    private string ReadUnquotedColumn()
    {
        int start = currentPosition;
        // With no further separator, the column runs to the end of the line.
        currentPosition = currentLine.IndexOf(GetFirstChar(), currentPosition);
        if (currentPosition == -1)
        {
            currentPosition = currentLine.Length;
        }
        if (currentPosition > start)
        {
            return currentLine.Substring(start, currentPosition - start);
        }
        return string.Empty;
    }

    public void Dispose()
    {
        reader.Dispose();
    }
}
