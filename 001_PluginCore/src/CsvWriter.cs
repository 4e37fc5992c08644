/*
 * Writes rows of delimited text to a TextWriter, quoting any field that holds one of the base
 * buffer's characters. The quote-related format strings are built on the first row and reused
 * until the quote character changes.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class CsvWriter : TwoCharBuffer, IDisposable
{
    public CsvWriter(TextWriter writer)
    {
        this.writer = writer;
        // Comma-separated values, quoted with double quotes, as CsvReader reads them.
        buffer = new[] { ',', '"' };
    }

    public CsvWriter(string path)
    {
        // The writer opened here, like one passed in, is closed by Dispose.
        this.writer = new StreamWriter(path);
        buffer = new[] { ',', '"' };
    }

    public void WriteCsvRow(IEnumerable<string> values)
    {
        if (values == null)
        {
            throw new ArgumentNullException(ResourceStrings.hws(446018601));
        }

        // The strings are rebuilt only when missing or when quoteText no longer starts with
        // GetSecondChar, so they follow the current quote character.
        if (this.quoteText == null || this.quoteText[0] != this.GetSecondChar())
        {
            this.quoteText = string.Format(ResourceStrings.hws(446018622), this.GetSecondChar());
            this.escapedQuote = string.Format(ResourceStrings.hws(446019524), this.GetSecondChar());
            this.quotedFormat = string.Format(ResourceStrings.hws(446019543), this.GetSecondChar());
        }

        var isFirst = true;

        foreach (var text in values)
        {
            if (!isFirst)
            {
                this.writer.Write(this.GetFirstChar());
            }

            isFirst = false;
            // Fields with none of the buffer characters are written as they are; others have each
            // quote replaced by its escaped form and then go through quotedFormat. A null element
            // throws here.
            if (text.IndexOfAny(this.buffer) == -1)
            {
                this.writer.Write(text);

                continue;
            }

            this.writer.Write(this.quotedFormat, text.Replace(this.quoteText, this.escapedQuote));
        }

        this.writer.WriteLine();
    }

    public void Dispose()
    {
        this.writer.Dispose();
    }

    private TextWriter writer;

    private string quoteText;

    private string escapedQuote;

    private string quotedFormat;
}
