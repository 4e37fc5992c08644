/*
 * Runs a helper executable from the application's base directory with no window, passing a command
 * built as a separator-joined argument string, and then reads the file the tool writes. Every Run*
 * method goes through BuildStartInfo and RunProcess. RunProcess waits under a time limit and a
 * paged-memory limit, and turns a broken limit or a non-zero exit code into an exception.
 * StartWithArguments returns the started process without waiting. ParseOutput turns the keyword
 * lines of the tool's output into a ParseResult, and TempFileReader deletes its file when Close is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

internal sealed partial class ExternalToolRunner
{
    /// <summary>
    /// None stays set when the process exits within both limits. The other two values say which
    /// limit ended the wait.
    /// </summary>
    public enum ProcessWaitStatus
    {
        MemoryLimitExceeded = 0,
        TimedOut = 1,
        None = 2
    }

    /// <summary>
    /// Polls every 250 ms until the process exits, its paged memory exceeds maxPagedMemory, or
    /// timeoutSeconds have passed since the process's StartTime, so time spent before this call
    /// also counts. It returns true only on exit. On false, status names the limit and a kill is
    /// tried. With timeoutSeconds = 30, the loop polls about 120 times.
    /// </summary>
    public static bool WaitForProcess(Process process, int timeoutSeconds, double maxPagedMemory, out ProcessWaitStatus status)
    {
        status = ProcessWaitStatus.None;
        while ((DateTime.Now - process.StartTime).TotalSeconds < timeoutSeconds)
        {
            if (process.HasExited)
            {
                return true;
            }
            try
            {
                // Refresh makes PagedMemorySize64 a fresh reading instead of a cached one. Errors
                // from a process that exits during the check are swallowed, and the next pass sees
                // HasExited.
                process.Refresh();
                if (process.PagedMemorySize64 > maxPagedMemory)
                {
                    status = ProcessWaitStatus.MemoryLimitExceeded;
                    try
                    {
                        process.Kill();
                    }
                    catch
                    {
                    }
                    return false;
                }
            }
            catch
            {
            }
            Thread.Sleep(250);
        }
        // This is reached only at the deadline, so a process that exits between the last check and
        // the deadline is still reported as timed out. A failed kill is ignored.
        status = ProcessWaitStatus.TimedOut;
        try
        {
            process.Kill();
        }
        catch
        {
        }
        return false;
    }

    /// <summary>
    /// An empty executableName selects the default tool name from the string table. Both names are
    /// resolved against the application base directory, not the working directory.
    /// </summary>
    private static ProcessStartInfo BuildStartInfo(string arguments, string verb, string executableName)
    {
        ProcessStartInfo startInfo = new ProcessStartInfo()
        {
            CreateNoWindow = true, UseShellExecute = false
        };
        string fileName;
        if (string.IsNullOrEmpty(executableName))
        {
            fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringTable.Get(-417485123));
        }
        else
        {
            fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, executableName);
        }
        startInfo.FileName = fileName;
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        startInfo.Arguments = arguments;
        startInfo.Verb = verb;
        return startInfo;
    }

    /// <summary>
    /// Exit codes 10 and 11 have their own messages. Any other non-zero code gives a generic
    /// message with the number appended, so exit code 3 ends in "3". The using block releases the
    /// process handle even when one of these exceptions is thrown.
    /// </summary>
    private static void RunProcess(ProcessStartInfo startInfo, int timeoutSeconds, double maxPagedMemory)
    {
        using (Process process = Process.Start(startInfo))
        {
            ProcessWaitStatus status;
            if (!WaitForProcess(process, timeoutSeconds, maxPagedMemory, out status))
            {
                if (status == ProcessWaitStatus.MemoryLimitExceeded)
                {
                    throw new Exception(StringTable.Get(-417485175) + maxPagedMemory.ToString() + StringTable.Get(-417485115));
                }
                if (status == ProcessWaitStatus.TimedOut)
                {
                    throw new Exception(StringTable.Get(-417485090) + timeoutSeconds.ToString() + StringTable.Get(-417485288));
                }
            }
            // ExitCode is read only here, after WaitForProcess has reported that the process
            // exited.
            if (process.ExitCode == 0)
            {
                return;
            }
            if (process.ExitCode == 10)
            {
                throw new Exception(StringTable.Get(-417485294));
            }
            if (process.ExitCode == 11)
            {
                throw new Exception(StringTable.Get(-417484885));
            }
            throw new Exception(StringTable.Get(-417484912) + process.ExitCode.ToString());
        }
    }

    private static Process StartProcess(ProcessStartInfo startInfo)
    {
        return Process.Start(startInfo);
    }

    /// <summary>
    /// Each flag is passed as "1" or "0". The caller must call Close on the returned reader,
    /// because TempFileReader deletes the output file only then.
    /// </summary>
    public static StreamReader RunAndReadFile(string inputPath, bool firstOption, bool secondOption, bool thirdOption, int timeoutSeconds, double maxPagedMemory)
    {
        int firstValue = firstOption ? 1 : 0;
        int secondValue = secondOption ? 1 : 0;
        int thirdValue = thirdOption ? 1 : 0;
        // The output path is the input's directory name with a fixed suffix appended, so calls for
        // inputs in the same folder write to the same file.
        string outputPath = Path.GetDirectoryName(inputPath) + StringTable.Get(-417484852);
        ProcessStartInfo startInfo = BuildStartInfo(StringTable.Get(-417484838) + inputPath + StringTable.Get(-417500752) + outputPath + StringTable.Get(-417500752) + firstValue.ToString() + StringTable.Get(-417500752) + secondValue.ToString() + StringTable.Get(-417500752) + thirdValue.ToString(), StringTable.Get(-417485012), string.Empty);
        try
        {
            RunProcess(startInfo, timeoutSeconds, maxPagedMemory);
        }
        catch (Exception)
        {
            // The output file is deleted on a best-effort basis, and then the original exception
            // is rethrown with its stack intact.
            try
            {
                File.Delete(outputPath);
            }
            catch
            {
            }
            throw;
        }
        return new TempFileReader(outputPath, Encoding.Default);
    }

    /// <summary>
    /// Works like RunAndReadFile, but passes the index before the two flags and uses a different
    /// command prefix.
    /// </summary>
    public static StreamReader RunAndReadIndexedFile(string inputPath, int index, bool firstOption, bool secondOption, int timeoutSeconds, double maxPagedMemory)
    {
        int firstValue = firstOption ? 1 : 0;
        int secondValue = secondOption ? 1 : 0;
        string outputPath = Path.GetDirectoryName(inputPath) + StringTable.Get(-417484852);
        ProcessStartInfo startInfo = BuildStartInfo(StringTable.Get(-417485023) + inputPath + StringTable.Get(-417500752) + outputPath + StringTable.Get(-417500752) + index.ToString() + StringTable.Get(-417500752) + firstValue.ToString() + StringTable.Get(-417500752) + secondValue.ToString(), StringTable.Get(-417485012), string.Empty);
        try
        {
            RunProcess(startInfo, timeoutSeconds, maxPagedMemory);
        }
        catch (Exception)
        {
            try
            {
                File.Delete(outputPath);
            }
            catch
            {
            }
            throw;
        }
        return new TempFileReader(outputPath, Encoding.Default);
    }

    /// <summary>
    /// Changes the caller's list in place by quoting paths. The tool's output file is read but not
    /// deleted. If its first token is the error keyword, the rest of the first line becomes the
    /// exception message.
    /// </summary>
    public static void RunAndCheckError(List<string> inputPaths, string outputPath, int timeoutSeconds, double maxPagedMemory)
    {
        for (int i = 0; i < inputPaths.Count; i++)
        {
            // A path is wrapped only when it neither starts nor ends with a quote. For example, a
            // b is wrapped, while "a b, which has a leading quote, is left as it is. An empty
            // string throws at index 0.
            if (inputPaths[i][0] != '"' && inputPaths[i][inputPaths[i].Length - 1] != '"')
            {
                inputPaths[i] = StringTable.Get(-417465072) + inputPaths[i] + StringTable.Get(-417465072);
            }
        }
        string joinedPaths = string.Join(StringTable.Get(-417464912), inputPaths);
        RunProcess(BuildStartInfo(StringTable.Get(-417484997) + joinedPaths + StringTable.Get(-417500752) + outputPath, StringTable.Get(-417485012), string.Empty), timeoutSeconds, maxPagedMemory);
        using (StreamReader reader = new StreamReader(outputPath))
        {
            // An empty output file makes ReadLine return null, and the Split call then throws
            // NullReferenceException.
            string firstLine = reader.ReadLine();
            if (firstLine.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)[0] == StringTable.Get(-417470871))
            {
                // If the separator is absent, IndexOf + 1 is 0 and the whole line becomes the
                // message.
                int messageStart = firstLine.IndexOf(StringTable.Get(-417521376)) + 1;
                string message = firstLine.Substring(messageStart);
                if (message.Contains(StringTable.Get(-417485048)))
                {
                    message += StringTable.Get(-417484945);
                }
                throw new Exception(message);
            }
        }
    }

    /// <summary>
    /// Writes the output to a fresh temporary path. The finally block deletes that path after
    /// parsing, or after a failure in the run or the parse. The return value is computed before the
    /// delete runs.
    /// </summary>
    public static ParseResult RunAndParse(string inputPath, int pageIndex, bool readDetails, int timeoutSeconds, double maxPagedMemory, string executableName)
    {
        int detailsValue = readDetails ? 1 : 0;
        string outputPath = NumberFormats.CreateTempFilePath(StringTable.Get(-417517477));
        ProcessStartInfo startInfo = string.IsNullOrEmpty(executableName)
            ? BuildStartInfo(StringTable.Get(-417484969) + inputPath + StringTable.Get(-417500752) + outputPath + StringTable.Get(-417500752) + pageIndex.ToString() + StringTable.Get(-417500752) + detailsValue.ToString(), StringTable.Get(-417485012), string.Empty)
            : BuildStartInfo(StringTable.Get(-417484969) + inputPath + StringTable.Get(-417500752) + outputPath + StringTable.Get(-417500752) + pageIndex.ToString() + StringTable.Get(-417500752) + detailsValue.ToString(), StringTable.Get(-417485012), executableName);
        try
        {
            RunProcess(startInfo, timeoutSeconds, maxPagedMemory);
            // The whole file is read into memory first, so no handle remains open when the finally
            // block deletes it.
            return ParseOutput(new StringReader(File.ReadAllText(outputPath, Encoding.Default)), readDetails);
        }
        finally
        {
            try
            {
                File.Delete(outputPath);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Returns whether the first line of the tool's output equals a keyword. An empty output file
    /// throws, and the output file is left on disk.
    /// </summary>
    public static bool RunAndCheckFirstLine(string inputPath, int index, int timeoutSeconds, double maxPagedMemory)
    {
        string outputPath = Path.GetDirectoryName(inputPath) + StringTable.Get(-417492823);
        RunProcess(BuildStartInfo(StringTable.Get(-417492810) + inputPath + StringTable.Get(-417500752) + outputPath + StringTable.Get(-417500752) + index.ToString(), StringTable.Get(-417485012), string.Empty), timeoutSeconds, maxPagedMemory);
        return File.ReadAllLines(outputPath)[0].Equals(StringTable.Get(-417505372));
    }

    /// <summary>
    /// Returns outputPath exactly as it was passed in, once the tool has exited with code 0.
    /// </summary>
    public static string RunAndGetOutputPath(string inputPath, string outputPath, int firstValue, int secondValue, int thirdValue, bool option, int timeoutSeconds, double maxPagedMemory)
    {
        int optionValue = option ? 1 : 0;
        RunProcess(BuildStartInfo(StringTable.Get(-417492856) + inputPath + StringTable.Get(-417500752) + outputPath + StringTable.Get(-417500752) + firstValue.ToString() + StringTable.Get(-417500752) + secondValue.ToString() + StringTable.Get(-417500752) + thirdValue.ToString() + StringTable.Get(-417500752) + optionValue.ToString(), StringTable.Get(-417485012), string.Empty), timeoutSeconds, maxPagedMemory);
        return outputPath;
    }

    public static bool RunAndVerifyFirstLine(string inputPath, int index, int timeoutSeconds, double maxPagedMemory)
    {
        string outputPath = Path.GetDirectoryName(inputPath) + StringTable.Get(-417492862);
        RunProcess(BuildStartInfo(StringTable.Get(-417492757) + inputPath + StringTable.Get(-417500752) + outputPath + StringTable.Get(-417500752) + index.ToString(), StringTable.Get(-417485012), string.Empty), timeoutSeconds, maxPagedMemory);
        return File.ReadAllLines(outputPath)[0].Equals(StringTable.Get(-417505372));
    }

    /// <summary>
    /// Applies no time or memory limit and does not wait. The caller owns the returned Process and
    /// must dispose it.
    /// </summary>
    public static Process StartWithArguments(string inputPath, int firstValue, int secondValue, int thirdValue, bool option, string outputPath)
    {
        int optionValue = option ? 1 : 0;
        return StartProcess(BuildStartInfo(StringTable.Get(-417492739) + inputPath + StringTable.Get(-417500752) + outputPath + StringTable.Get(-417500752) + firstValue.ToString() + StringTable.Get(-417500752) + secondValue.ToString() + StringTable.Get(-417500752) + thirdValue.ToString() + StringTable.Get(-417500752) + optionValue.ToString(), StringTable.Get(-417485012), string.Empty));
    }

    /// <summary>
    /// Starts with IsValid and IsEnabled set. Each line is split on spaces and commas, and its
    /// first token picks the field. The error keyword stops parsing at once. Any other token is
    /// skipped. An empty line throws at parts[0].
    /// </summary>
    private static ParseResult ParseOutput(StringReader reader, bool readDetails)
    {
        ParseResult result = default(ParseResult);
        result.IsValid = true;
        result.IsEnabled = true;
        result.HasWarning = false;
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            string[] parts = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            string keyword = parts[0];
            if (keyword == StringTable.Get(-417470871))
            {
                result.IsValid = false;
                // Colon-based fields take only the text between the first and second colons. A
                // line with no colon throws IndexOutOfRangeException.
                result.ErrorMessage = line.Split(new char[] { ':' })[1];
                if (result.ErrorMessage.Contains(StringTable.Get(-417492919)))
                {
                    result.HasWarning = true;
                }
                return result;
            }
            else if (keyword == StringTable.Get(-417492745))
            {
                result.SourceName = line.Split(new char[] { ':' })[1];
            }
            else if (keyword == StringTable.Get(-417492795))
            {
                result.TargetName = line.Split(new char[] { ':' })[1];
            }
            else if (keyword == StringTable.Get(-417492774))
            {
                result.Count = int.Parse(parts[1]);
            }
            else if (keyword == StringTable.Get(-417492950))
            {
                // The box takes the two points at parts 1–2 and 3–4. The numbers are parsed with
                // the invariant culture, so "." is the decimal separator in every locale.
                Bounds2D leftBox = new Bounds2D();
                leftBox.ExpandToInclude(new Double2(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture)));
                leftBox.ExpandToInclude(new Double2(double.Parse(parts[3], CultureInfo.InvariantCulture), double.Parse(parts[4], CultureInfo.InvariantCulture)));
                result.LeftEdge = leftBox;
            }
            else if (keyword == StringTable.Get(-417492933))
            {
                Bounds2D rightBox = new Bounds2D();
                rightBox.ExpandToInclude(new Double2(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture)));
                rightBox.ExpandToInclude(new Double2(double.Parse(parts[3], CultureInfo.InvariantCulture), double.Parse(parts[4], CultureInfo.InvariantCulture)));
                result.RightEdge = rightBox;
            }
            else if (keyword == StringTable.Get(-417492983))
            {
                // This keyword is a fallback. With both edges set, it does nothing. With one edge
                // set, that edge is copied into the other. With neither set, both edges become
                // copies of the box from the origin to (parts[1], parts[2]).
                if (result.LeftEdge != null && result.RightEdge != null)
                {
                    continue;
                }
                if (result.LeftEdge == null && result.RightEdge != null)
                {
                    result.LeftEdge = result.RightEdge.Copy();
                    continue;
                }
                if (result.RightEdge == null && result.LeftEdge != null)
                {
                    result.RightEdge = result.LeftEdge.Copy();
                    continue;
                }
                Bounds2D fullBox = new Bounds2D();
                fullBox.ExpandToInclude(Double2.Zero());
                fullBox.ExpandToInclude(new Double2(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture)));
                result.RightEdge = fullBox.Copy();
                result.LeftEdge = fullBox.Copy();
            }
            else if (keyword == StringTable.Get(-417492965))
            {
                result.IsEnabled = false;
                result.DisabledReason = line.Split(new char[] { ':' })[1];
            }
            else if (keyword == StringTable.Get(-417492893))
            {
                result.IsEnabled = true;
            }
            else if (keyword == StringTable.Get(-417470855))
            {
                result.PageSize = Tuple.Create<int, int>(int.Parse(parts[1]), int.Parse(parts[2]));
                // A page value of 1 gives an offset of 39.37 × 1 × 72 = 2834.64, and a value of 2
                // gives 5669.28.
                double offsetX = 39.37 * result.PageSize.Item1 * 72;
                double offsetY = 39.37 * result.PageSize.Item2 * 72;
                // Both edges must already be set by an earlier edge or fallback line, or this
                // throws NullReferenceException. Min and Max move by the same amount, so the box
                // size does not change.
                result.LeftEdge.Max += new Double2(offsetX, offsetY);
                result.LeftEdge.Min += new Double2(offsetX, offsetY);
                result.RightEdge.Max += new Double2(offsetX, offsetY);
                result.RightEdge.Min += new Double2(offsetX, offsetY);
            }
        }
        return result;
    }

    private sealed partial class TempFileReader : StreamReader
    {
        public TempFileReader(string path, Encoding encoding) : base(path, encoding)
        {
        }

        /// <summary>
        /// The file name is taken from the FileStream before base.Close releases the stream. The
        /// delete is best effort.
        /// </summary>
        public override void Close()
        {
            string path = ((FileStream)BaseStream).Name;
            base.Close();
            try
            {
                File.Delete(path);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Bounds2D fields are compared to null, so they are references. Copying this struct shares the
    /// same boxes.
    /// </summary>
    public struct ParseResult
    {
        public bool IsValid;
        public bool HasWarning;
        public string ErrorMessage;
        public string SourceName;
        public Tuple<int, int> PageSize;
        public string TargetName;
        public int Count;
        public Bounds2D LeftEdge;
        public Bounds2D RightEdge;
        public bool IsEnabled;
        public string DisabledReason;
    }
}
