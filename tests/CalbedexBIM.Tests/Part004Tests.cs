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

        // The shared page commands as ViewHostManager gives them to each web view: with the
        // ClientServiceHandler that the view's window fills in.
        [Fact]
        public void Shared_web_view_commands_hand_the_page_s_close_and_height_to_the_progress_reporter()
        {
            var reporter = new ClientServiceHandler();
            bool closed = false;
            double height = 0;
            reporter.CloseCallback = () => closed = true;
            reporter.ProgressCallback = pixels => height = pixels;
            var commands = new TalbeZa.SharedCommands.WebViewSharedCommands { WebViewSharedCommandsBehaviour = reporter };

            commands.WebViewWindowDialogHeightUpdated(480);
            commands.CloseProgram();

            Assert.Equal(480, height);
            Assert.True(closed);
        }
    }
}
