/*
 * Console entry point that generates client service code into a directory, defaulting to the
 * current one. On failure it prints the error details and then rethrows.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using PluginCore.Shared.Services;

[ComVisible(false)]
public sealed class StartupRunner
{
	public static void RunStartup(string directory)
	{
		Console.WriteLine(StringResolver.Decode(344118478));
		try
		{
			string outputDirectory = directory ?? Directory.GetCurrentDirectory();

			Console.WriteLine(StringResolver.Decode(344114770));
			Console.WriteLine();
			Console.WriteLine(StringResolver.Decode(344114919));
			Console.WriteLine(StringResolver.Decode(344118047) + outputDirectory);

			ZipCodeGenerator.GenerateClientService<BaseClientService>(StringResolver.Decode(344118056), outputDirectory);
		}
		catch (Exception e)
		{
			var trace = new StackTrace(e);

			Console.WriteLine(StringResolver.Decode(344114848) + e.Message + Environment.NewLine);

			string inner = e.InnerException != null
				? StringResolver.Decode(344114896) + e.InnerException.Message + Environment.NewLine
				: string.Empty;
			Console.WriteLine(inner);

			string lineLabel = StringResolver.Decode(344114882);
			// The line shown comes from frame 1 of the exception's trace. With no such frame the
			// nullable prints as empty, and without debug symbols the line number is 0.
			StackFrame frame = trace.GetFrame(1);
			int? line = frame == null ? (int?)null : frame.GetFileLineNumber();
			Console.WriteLine(lineLabel + line.ToString());

			Console.WriteLine(StringResolver.Decode(344114930) + e.StackTrace);
			// A bare throw keeps the original stack trace for the caller.
			throw;
		}
	}
}
