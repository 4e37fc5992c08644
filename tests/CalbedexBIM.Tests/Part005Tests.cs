using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Xunit;

namespace CalbedexBIM.Tests
{
    // Part 005's export job (ExportJob, 002's ModelExporter under other names) is not in the build yet;
    // these are the rules it rests on that are: element numbering and the change-detection hashes.
    public class Part005Tests
    {
        [Fact]
        public void Export_numbers_elements_in_order_of_first_sight_and_keeps_each_number()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var elements = new FilteredElementCollector(doc).WhereElementIsNotElementType().ToElements();
            var map = new ElementIdMap();
            Assert.False(map.TryGetId(elements[0], out _, true));

            var first = elements.Select(e => map.GetOrAssignId(e, false)).ToList();
            var again = elements.Reverse().Select(e => map.GetOrAssignId(e, false)).Reverse().ToList();

            Assert.Equal(Enumerable.Range(1, elements.Count), first);
            Assert.Equal(first, again);
            Assert.Equal(elements.Count, map.MaxId());
            Assert.True(map.TryGetId(elements[1], out var position, false));
            Assert.Equal(2, position);
        }

        [Fact]
        public void Drawing_hash_ignores_file_order_but_follows_names_and_contents()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "p005-" + System.Guid.NewGuid().ToString("N"))).FullName;
            string a = Path.Combine(dir, "a.dwf"), b = Path.Combine(dir, "b.dwf"), c = Path.Combine(dir, "c.dwf");
            File.WriteAllText(a, "sheet A");
            File.WriteAllText(b, "sheet B");
            File.WriteAllText(c, "sheet B");

            string hash = HashHelper.ComputeFilesHash(new[] { a, b });

            Assert.Equal(hash, HashHelper.ComputeFilesHash(new[] { b, a }));
            Assert.NotEqual(hash, HashHelper.ComputeFilesHash(new[] { a, c }));
            File.WriteAllText(b, "sheet B, revised");
            Assert.NotEqual(hash, HashHelper.ComputeFilesHash(new[] { a, b }));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Upload_token_is_url_safe_and_stable()
        {
            string token = HashHelper.ComputeHashToken(new byte[] { 0xfb, 0xff, 0xbf, 1, 2, 3 });

            Assert.Equal(token, HashHelper.ComputeHashToken(new byte[] { 0xfb, 0xff, 0xbf, 1, 2, 3 }));
            Assert.DoesNotContain('+', token);
            Assert.DoesNotContain('/', token);
            Assert.DoesNotContain('=', token);
            Assert.Null(HashHelper.ComputeHashToken((string)null));
        }

        [Fact]
        public void Converter_run_ends_normally_or_is_killed_at_its_timeout()
        {
            using (var quick = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("true") { UseShellExecute = false }))
            {
                Assert.True(ExternalToolRunner.WaitForProcess(quick, 10, double.MaxValue, out var status));
                Assert.Equal(ExternalToolRunner.ProcessWaitStatus.None, status);
            }
            using (var slow = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("sleep", "30") { UseShellExecute = false }))
            {
                Assert.False(ExternalToolRunner.WaitForProcess(slow, 1, double.MaxValue, out var status));
                Assert.Equal(ExternalToolRunner.ProcessWaitStatus.TimedOut, status);
                Assert.True(slow.WaitForExit(5000));
            }
        }

        // A stand-in for the converter tool: it writes the given report lines to the output path,
        // the second of the fields that RunAndParse joins with its separator.
        static string FakeConverter(params string[] reportLines)
        {
            string name = "fakeconv-" + System.Guid.NewGuid().ToString("N") + ".sh";
            string text = "#!/bin/sh\nout=$(printf '%s' \"$1\" | awk -v sep='" + StringTable.Get(-417500752) + "' '{split($0,a,sep); print a[2]}')\n"
                + "printf '" + string.Join("\\n", reportLines) + "\\n' > \"$out\"\n";
            string path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, name);
            File.WriteAllText(path, text);
            using (var chmod = System.Diagnostics.Process.Start("chmod", "+x " + path))
                Assert.True(chmod.WaitForExit(10000));
            return name;
        }

        // The licence check (005's UserSession2.HasCadModule, built as AppSession.HasModuleAccess) as the
        // web page asks it through the "SessionCmd" provider: with no signed-in session no module is granted
        // and the project counts as blocked.
        [Fact]
        public void Converter_report_is_read_line_by_line_and_stops_at_an_error()
        {
            string input = Path.Combine(Path.GetTempPath(), "p005-in.dwf");
            File.WriteAllText(input, "drawing");

            var result = ExternalToolRunner.RunAndParse(input, 0, false, 20, double.MaxValue,
                FakeConverter(StringTable.Get(-417492774) + " 7", StringTable.Get(-417492745) + " :model.dwg"));
            Assert.True(result.IsValid);
            Assert.Equal(7, result.Count);
            Assert.Equal("model.dwg", result.SourceName);

            result = ExternalToolRunner.RunAndParse(input, 0, false, 20, double.MaxValue,
                FakeConverter(StringTable.Get(-417470871) + " :page is empty", StringTable.Get(-417492774) + " 3"));
            Assert.False(result.IsValid);
            Assert.Equal("page is empty", result.ErrorMessage);
            Assert.Equal(0, result.Count);
        }
    }
}
