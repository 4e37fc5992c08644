using System.Collections.Generic;
using System.IO;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part004Tests
    {
        [Fact]
        public void CsvReader_splits_quoted_fields_with_doubled_quotes_and_line_breaks()
        {
            var reader = new CsvReader(new StringReader("a,\"b,\"\"c\"\"\",\nname,\"two\nlines\"x\n"));
            var fields = new List<string>();

            Assert.True(reader.ReadFields(fields));
            Assert.Equal(new[] { "a", "b,\"c\"", "" }, fields);
            Assert.True(reader.ReadFields(fields));
            Assert.Equal(new[] { "name", "two" + System.Environment.NewLine + "linesx" }, fields);
            Assert.False(reader.ReadFields(fields));
        }

        [Theory]
        [InlineData(EmptyLineBehavior.NoColumns, 3)]
        [InlineData(EmptyLineBehavior.Ignore, 2)]
        [InlineData(EmptyLineBehavior.EndOfFile, 1)]
        public void CsvReader_treats_an_empty_line_as_its_option_says(EmptyLineBehavior behavior, int records)
        {
            var reader = new CsvReader(new StringReader("x\n\ny\n"), behavior);
            var fields = new List<string>();
            int read = 0;
            while (reader.ReadFields(fields))
                read++;

            Assert.Equal(records, read);
        }
    }
}
