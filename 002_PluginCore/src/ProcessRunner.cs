/*
 * Runs an external engine executable from the application's base directory in a hidden window and
 * watches it against a time limit and a paged-memory limit. RunProcess is the shared path: it
 * starts the process, polls it through WaitForExit, and turns overruns and nonzero exit codes into
 * exceptions. The public Run methods then read what the engine wrote. They return either a reader
 * that deletes its file when closed, a first-line check, or a key-per-line report parsed into
 * ParsedReport. StartWithArguments instead returns the running process without waiting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

internal sealed partial class ProcessRunner
{
	/// <summary>
	/// Tells why WaitForExit gave up. Completed stays set when the process exits in time.
	/// </summary>
	public enum ProcessExitCode
	{
		MemoryExceeded = 0,
		TimedOut = 1,
		Completed = 2
	}

	/// <summary>
	/// ParseReport's result. Any field whose key never appears keeps its default: null text, null
	/// bounds, zero level.
	/// </summary>
	public struct ParsedReport
	{
		/// <summary>
		/// Starts as true and is cleared only when ParseReport reaches the key that
		/// RunCheckingErrors also treats as failure.
		/// </summary>
		public bool IsPending;

		/// <summary>
		/// Set only when that failure line's title contains a particular substring.
		/// </summary>
		public bool IsFlagged;

		public string Title;

		public string Code;

		/// <summary>
		/// Two integers from the report, used to shift both outlines. It stays null if the line is
		/// absent.
		/// </summary>
		public Tuple<int, int> Size;

		public string Label;

		public int Level;

		public Bounds2D Outline;

		public Bounds2D InnerOutline;

		public bool IsEnabled;

		public string Note;
	}

	private sealed partial class TempFileReader : StreamReader
	{
		public TempFileReader(string path, Encoding encoding) : base(path, encoding)
		{
		}

		/// <summary>
		/// The file name is read before base.Close releases the stream, and then the file is
		/// deleted. A failed delete is ignored, so calling Close removes the engine's output file.
		/// </summary>
		public override void Close()
		{
			string path = (BaseStream as FileStream).Name;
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
	/// Polls every 250 ms until the process exits or timeoutSeconds pass. Each pass refreshes the
	/// process and compares PagedMemorySize64, in bytes, against memoryLimit, and errors while
	/// reading it are ignored. Example: with a 1 GB limit and a process at 2 GB, the first check
	/// kills it and returns false with MemoryExceeded. It returns true only on exit.
	/// </summary>
	public static bool WaitForExit(Process process, int timeoutSeconds, double memoryLimit, out ProcessExitCode exitCode)
	{
		exitCode = ProcessExitCode.Completed;
		// Elapsed time is measured from the process's own StartTime, so time spent before this
		// call counts toward the limit.
		while ((DateTime.Now - process.StartTime).TotalSeconds < (double)timeoutSeconds)
		{
			if (process.HasExited)
			{
				return true;
			}
			try
			{
				process.Refresh();
				if ((double)process.PagedMemorySize64 > memoryLimit)
				{
					exitCode = ProcessExitCode.MemoryExceeded;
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
		// On timeout the process is killed, and any failure to kill it is ignored.
		exitCode = ProcessExitCode.TimedOut;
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
	/// A null or empty engineName falls back to a default executable name. Either way the file is
	/// resolved against the base directory, not the current working directory.
	/// </summary>
	private static ProcessStartInfo CreateStartInfo(string arguments, string verb, string engineName)
	{
		return new ProcessStartInfo
		{
			CreateNoWindow = true,
			UseShellExecute = false,
			FileName = (string.IsNullOrEmpty(engineName) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringResolver.Decode(344127747)) : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, engineName)),
			WindowStyle = ProcessWindowStyle.Hidden,
			Arguments = arguments,
			Verb = verb
		};
	}

	/// <summary>
	/// An overrun throws a message naming the exceeded limit. Exit code 0 returns normally, codes
	/// 10 and 11 have their own messages, and any other code is appended to a generic message.
	/// Failures to start also propagate.
	/// </summary>
	private static void RunProcess(ProcessStartInfo startInfo, int timeoutSeconds, double memoryLimit)
	{
		try
		{
			using (Process process = Process.Start(startInfo))
			{
				if (!WaitForExit(process, timeoutSeconds, memoryLimit, out var exitCode))
				{
					if (exitCode == ProcessExitCode.MemoryExceeded)
					{
						throw new Exception(StringResolver.Decode(344127799) + memoryLimit.ToString() + StringResolver.Decode(344127867));
					}
					if (exitCode == ProcessExitCode.TimedOut)
					{
						throw new Exception(StringResolver.Decode(344127840) + timeoutSeconds.ToString() + StringResolver.Decode(344127910));
					}
				}
				if (process.ExitCode == 0)
				{
					return;
				}
				if (process.ExitCode == 10)
				{
					throw new Exception(StringResolver.Decode(344127916));
				}
				if (process.ExitCode == 11)
				{
					throw new Exception(StringResolver.Decode(344127509));
				}
				throw new Exception(StringResolver.Decode(344127534) + process.ExitCode.ToString());
			}
		}
		catch (Exception ex)
		{
			throw ex;
		}
	}

	private static Process StartProcess(ProcessStartInfo startInfo)
	{
		try
		{
			return Process.Start(startInfo);
		}
		catch (Exception ex)
		{
			throw ex;
		}
	}

	public static StreamReader RunAndOpenOutput(string filePath, bool firstFlag, bool secondFlag, bool thirdFlag, int timeoutSeconds, double memoryLimit)
	{
		// The flags go on the command line as 0 or 1 after the input and output paths.
		int first = (firstFlag ? 1 : 0);
		int second = (secondFlag ? 1 : 0);
		int third = (thirdFlag ? 1 : 0);
		// The output path is the input's directory with a fixed suffix joined by plain
		// concatenation, so the suffix must supply any separator.
		string outputPath = Path.GetDirectoryName(filePath) + StringResolver.Decode(344127602);
		ProcessStartInfo processStartInfo = CreateStartInfo(StringResolver.Decode(344127588) + filePath + StringResolver.Decode(344073742) + outputPath + StringResolver.Decode(344073742) + first + StringResolver.Decode(344073742) + second + StringResolver.Decode(344073742) + third, StringResolver.Decode(344127634), string.Empty);
		try
		{
			RunProcess(processStartInfo, timeoutSeconds, memoryLimit);
		}
		catch (Exception ex)
		{
			// On failure, the partial output file is removed before rethrowing. On success, the
			// caller owns the returned reader, and closing it deletes the file.
			try
			{
				File.Delete(outputPath);
			}
			catch
			{
			}
			throw ex;
		}
		return new TempFileReader(outputPath, Encoding.Default);
	}

	/// <summary>
	/// Works like RunAndOpenOutput but uses another command prefix, with a mode number placed
	/// before two flags. It writes to the same output path.
	/// </summary>
	public static StreamReader RunAndOpenOutputAlt(string filePath, int mode, bool firstFlag, bool secondFlag, int timeoutSeconds, double memoryLimit)
	{
		int first = (firstFlag ? 1 : 0);
		int second = (secondFlag ? 1 : 0);
		string outputPath = Path.GetDirectoryName(filePath) + StringResolver.Decode(344127602);
		ProcessStartInfo processStartInfo = CreateStartInfo(StringResolver.Decode(344127647) + filePath + StringResolver.Decode(344073742) + outputPath + StringResolver.Decode(344073742) + mode + StringResolver.Decode(344073742) + first + StringResolver.Decode(344073742) + second, StringResolver.Decode(344127634), string.Empty);
		try
		{
			RunProcess(processStartInfo, timeoutSeconds, memoryLimit);
		}
		catch (Exception ex)
		{
			try
			{
				File.Delete(outputPath);
			}
			catch
			{
			}
			throw ex;
		}
		return new TempFileReader(outputPath, Encoding.Default);
	}

	public static void RunCheckingErrors(List<string> files, string outputPath, int timeoutSeconds, double memoryLimit)
	{
		for (int i = 0; i < files.Count; i++)
		{
			// A path is wrapped in the quote string unless it already starts or ends with a double
			// quote. The caller's list is modified in place.
			if (files[i][0] != '"' && files[i][files[i].Length - 1] != '"')
			{
				files[i] = StringResolver.Decode(344107694) + files[i] + StringResolver.Decode(344107694);
			}
		}
		string arg = string.Join(StringResolver.Decode(344107534), files);
		ProcessStartInfo processStartInfo = CreateStartInfo(StringResolver.Decode(344127621) + arg + StringResolver.Decode(344073742) + outputPath, StringResolver.Decode(344127634), string.Empty);
		RunProcess(processStartInfo, timeoutSeconds, memoryLimit);
		using (StreamReader streamReader = new StreamReader(outputPath))
		{
			string line = streamReader.ReadLine();
			// A failure key as the first token of the first line turns into an exception, so a
			// clean output file returns silently.
			if (line.Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)[0] == StringResolver.Decode(344109527))
			{
				// If the separator is missing, IndexOf gives -1, so start is 0 and the whole line
				// becomes the message.
				int start = line.IndexOf(StringResolver.Decode(344094366)) + 1;
				string message = line.Substring(start);
				if (message.Contains(StringResolver.Decode(344127670)))
				{
					message += StringResolver.Decode(344127697);
				}
				throw new Exception(message);
			}
		}
	}

	/// <summary>
	/// The report goes to a fresh temp file, is parsed only after a successful run, and is deleted
	/// in finally whatever the outcome. engineName changes only which executable runs.
	/// </summary>
	public static ParsedReport RunAndParseReport(string filePath, int mode, bool metres, int timeoutSeconds, double memoryLimit, string engineName)
	{
		int metresFlag = (metres ? 1 : 0);
		string path = NumberFormats.CreateTempFilePath(StringResolver.Decode(344090597));
		ProcessStartInfo processStartInfo = ((!string.IsNullOrEmpty(engineName)) ? CreateStartInfo(StringResolver.Decode(344127721) + filePath + StringResolver.Decode(344073742) + path + StringResolver.Decode(344073742) + mode + StringResolver.Decode(344073742) + metresFlag, StringResolver.Decode(344127634), engineName) : CreateStartInfo(StringResolver.Decode(344127721) + filePath + StringResolver.Decode(344073742) + path + StringResolver.Decode(344073742) + mode + StringResolver.Decode(344073742) + metresFlag, StringResolver.Decode(344127634), string.Empty));
		try
		{
			RunProcess(processStartInfo, timeoutSeconds, memoryLimit);
			// The file is read fully into memory before the finally block deletes it.
			return ParseReport(new StringReader(File.ReadAllText(path, Encoding.Default)), metres);
		}
		finally
		{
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
	/// Returns true when the first line of the output file equals a fixed token. The file is not
	/// deleted, and an empty file throws.
	/// </summary>
	public static bool RunAndVerify(string filePath, int mode, int timeoutSeconds, double memoryLimit)
	{
		string path = Path.GetDirectoryName(filePath) + StringResolver.Decode(344114967);
		ProcessStartInfo startInfo = CreateStartInfo(StringResolver.Decode(344114952) + filePath + StringResolver.Decode(344073742) + path + StringResolver.Decode(344073742) + mode, StringResolver.Decode(344127634), string.Empty);
		RunProcess(startInfo, timeoutSeconds, memoryLimit);
		return File.ReadAllLines(path)[0].Equals(StringResolver.Decode(344066074));
	}

	/// <summary>
	/// The three numbers are passed as given and the flag as 0 or 1. outputPath is returned
	/// unchanged.
	/// </summary>
	public static string RunWithArguments(string filePath, string outputPath, int first, int second, int third, bool flag, int timeoutSeconds, double memoryLimit)
	{
		int flagValue = (flag ? 1 : 0);
		ProcessStartInfo startInfo = CreateStartInfo(StringResolver.Decode(344114998) + filePath + StringResolver.Decode(344073742) + outputPath + StringResolver.Decode(344073742) + first + StringResolver.Decode(344073742) + second + StringResolver.Decode(344073742) + third + StringResolver.Decode(344073742) + flagValue, StringResolver.Decode(344127634), string.Empty);
		RunProcess(startInfo, timeoutSeconds, memoryLimit);
		return outputPath;
	}

	/// <summary>
	/// Same check as RunAndVerify, with another command prefix and output suffix.
	/// </summary>
	public static bool RunAndVerifyAlt(string filePath, int mode, int timeoutSeconds, double memoryLimit)
	{
		string path = Path.GetDirectoryName(filePath) + StringResolver.Decode(344115004);
		ProcessStartInfo startInfo = CreateStartInfo(StringResolver.Decode(344115029) + filePath + StringResolver.Decode(344073742) + path + StringResolver.Decode(344073742) + mode, StringResolver.Decode(344127634), string.Empty);
		RunProcess(startInfo, timeoutSeconds, memoryLimit);
		return File.ReadAllLines(path)[0].Equals(StringResolver.Decode(344066074));
	}

	/// <summary>
	/// No timeout or memory limit applies here. The caller must watch the returned process, for
	/// example with WaitForExit, and dispose it.
	/// </summary>
	public static Process StartWithArguments(string filePath, int first, int second, int third, bool flag, string outputPath)
	{
		int flagValue = (flag ? 1 : 0);
		ProcessStartInfo startInfo = CreateStartInfo(StringResolver.Decode(344115011) + filePath + StringResolver.Decode(344073742) + outputPath + StringResolver.Decode(344073742) + first + StringResolver.Decode(344073742) + second + StringResolver.Decode(344073742) + third + StringResolver.Decode(344073742) + flagValue, StringResolver.Decode(344127634), string.Empty);
		return StartProcess(startInfo);
	}

	/// <summary>
	/// Reads one key per line, where the key is the first token after splitting on spaces and
	/// commas. Later lines overwrite earlier values. Reaching the failure key stops parsing at
	/// once.
	/// </summary>
	private static ParsedReport ParseReport(StringReader dumpReader, bool metres)
	{
		ParsedReport result = default(ParsedReport);
		result.IsPending = true;
		result.IsEnabled = true;
		result.IsFlagged = false;
		string line;
		while ((line = dumpReader.ReadLine()) != null)
		{
			string[] parts = line.Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			string key = parts[0];
			if (key == StringResolver.Decode(344109527))
			{
				result.IsPending = false;
				// Only the text between the first and second colons is kept, with its spacing: "X:
				// a: b" gives " a".
				result.Title = line.Split(':')[1];
				if (result.Title.Contains(StringResolver.Decode(344115191)))
				{
					result.IsFlagged = true;
				}
				return result;
			}
			else if (key == StringResolver.Decode(344115017))
			{
				result.Code = line.Split(':')[1];
			}
			else if (key == StringResolver.Decode(344115067))
			{
				result.Label = line.Split(':')[1];
			}
			else if (key == StringResolver.Decode(344115044))
			{
				result.Level = int.Parse(parts[1]);
			}
			else if (key == StringResolver.Decode(344115092))
			{
				Bounds2D outline = new Bounds2D();
				outline.ExpandToInclude(new Double2(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture)));
				outline.ExpandToInclude(new Double2(double.Parse(parts[3], CultureInfo.InvariantCulture), double.Parse(parts[4], CultureInfo.InvariantCulture)));
				result.Outline = outline;
			}
			else if (key == StringResolver.Decode(344115077))
			{
				Bounds2D innerOutline = new Bounds2D();
				innerOutline.ExpandToInclude(new Double2(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture)));
				innerOutline.ExpandToInclude(new Double2(double.Parse(parts[3], CultureInfo.InvariantCulture), double.Parse(parts[4], CultureInfo.InvariantCulture)));
				result.InnerOutline = innerOutline;
			}
			else if (key == StringResolver.Decode(344115127))
			{
				// Fills in missing outlines. If only one exists it is copied to the other; if
				// neither exists, both become copies of a box from the origin to the point on this
				// line.
				if (result.Outline == null || result.InnerOutline == null)
				{
					if (result.Outline == null && result.InnerOutline != null)
					{
						result.Outline = result.InnerOutline.Copy();
					}
					else if (result.InnerOutline == null && result.Outline != null)
					{
						result.InnerOutline = result.Outline.Copy();
					}
					else
					{
						Bounds2D bounds = new Bounds2D();
						bounds.ExpandToInclude(Double2.Zero());
						bounds.ExpandToInclude(new Double2(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture)));
						result.InnerOutline = bounds.Copy();
						result.Outline = bounds.Copy();
					}
				}
			}
			else if (key == StringResolver.Decode(344115109))
			{
				// Disables with a note. A later enabling line sets IsEnabled back to true but
				// keeps the note.
				result.IsEnabled = false;
				result.Note = line.Split(':')[1];
			}
			else if (key == StringResolver.Decode(344115165))
			{
				result.IsEnabled = true;
			}
			else if (key == StringResolver.Decode(344109511))
			{
				result.Size = Tuple.Create(int.Parse(parts[1]), int.Parse(parts[2]));
				// Each size unit becomes 39.37 * 72 = 2834.64, so a size of (2, 0) shifts both
				// outlines by 5669.28 along X. Both outlines must already be set by this line, or
				// this throws.
				double offsetX = 39.37 * result.Size.Item1 * 72.0;
				double offsetY = 39.37 * result.Size.Item2 * 72.0;
				result.Outline.Max += new Double2(offsetX, offsetY);
				result.Outline.Min += new Double2(offsetX, offsetY);
				result.InnerOutline.Max += new Double2(offsetX, offsetY);
				result.InnerOutline.Min += new Double2(offsetX, offsetY);
			}
		}
		return result;
	}
}
