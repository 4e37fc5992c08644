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

        [Fact]
        public void TableWriter_writes_numbers_as_their_hex_bits_and_lists_after_their_count()
        {
            string text = new TableWriter()
                .Write(1.0f).Write(-1).Write(new List<Point2D2> { new Point2D2(0.5, 2) }).EndRow()
                .Write("x").EndRow()
                .ToText();

            string nl = System.Environment.NewLine;
            Assert.Equal("3F800000\tFFFFFFFF\t00000001\t3F000000\t40000000" + nl + "x" + nl, text);
        }

        [Fact]
        public void TableWriter_holds_one_row_aside_until_it_is_restored()
        {
            string text = new TableWriter()
                .Write("aside").Save()
                .Write("first").EndRow()
                .Restore().EndRow()
                .Restore().Write("empty").EndRow()
                .ToText();

            string nl = System.Environment.NewLine;
            Assert.Equal("first" + nl + "aside" + nl + "empty" + nl, text);
        }

        [Fact]
        public void MatrixFactory_look_at_moves_the_eye_to_the_origin_facing_down_its_z_axis()
        {
            var m = MatrixFactory.LookAt(new Plugin.Interopability.Vector32(0, 0, 10), new Plugin.Interopability.Vector32(0, 0, 0));

            Assert.Equal(new[] { 1d, 0, 0, 0, 1, 0, 0, 0, 1 }, new[] { m.M11, m.M12, m.M13, m.M21, m.M22, m.M23, m.M31, m.M32, m.M33 });
            Assert.Equal(-10d, m.M43);
            Assert.Equal(1d, m.M44);
        }

        [Fact]
        public void MatrixFactory_look_at_from_straight_above_takes_x_as_up_instead_of_y()
        {
            var m = MatrixFactory.LookAt(new Plugin.Interopability.Vector32(0, 10, 0), new Plugin.Interopability.Vector32(0, 0, 0));

            Assert.Equal(new[] { 0d, 1, 0, 0, 0, 1, 1, 0, 0 }, new[] { m.M11, m.M12, m.M13, m.M21, m.M22, m.M23, m.M31, m.M32, m.M33 });
            Assert.Equal(1d, MatrixFactory.GetFocalLength(MatrixFactory.GetFieldOfViewAngle(1d)), 12);
        }

        public sealed class ProbeCommands : CommandModuleBase
        {
            public override string CommandsNamespace => "probeCommands";

            public int Add(int left, int right) => left + right;
        }

        [Fact]
        public void CommandFileExporter_writes_the_module_namespace_and_its_commands_over_the_old_file()
        {
            string folder = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"));
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(folder).FullName, "commands.xml"), new string('x', 5000));

            CommandFileExporter.WriteCommandsFile<ProbeCommands>("commands.xml", "<services><kept /></services>", folder);

            var root = System.Xml.Linq.XDocument.Load(Path.Combine(folder, "commands.xml")).Root;
            Assert.NotNull(root.Element("kept"));
            var service = root.Element("commands");
            Assert.Equal("probeCommands", (string)service.Attribute("namespace"));
            Assert.Equal("true", (string)service.Attribute("enabled"));
            var command = Assert.Single(service.Elements("command"));
            Assert.Equal("Add", (string)command.Attribute("name"));
            Assert.Equal(new[] { "left", "right" }, System.Linq.Enumerable.Select(command.Elements("parameter"), p => (string)p.Attribute("name")));
        }
    }
}
