/*
 * Stores key/value records as text files laid out as a hash of the value, then the key, then the
 * value. The files live in a folder built from FileUtil.EnsureAppDataFolder, a fixed name and
 * SubFolder. LoadRecord finds a file by base name and reads it back, while UpdateRecord passes the
 * stored hash to a caller's fetch delegate and rewrites the file when an entry comes back. The
 * handlers and SubFolder sit in static fields, so all instances share them; both handlers are
 * invoked without null checks.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class TextFileStore : IRecordStore
{
	private static Action<string, Exception> errorHandler = null;

	private static Action<string> logHandler = null;

	private static string subFolder = string.Empty;

	public Action<string, Exception> ErrorHandler
	{
		get
		{
			return TextFileStore.errorHandler;
		}
		set
		{
			TextFileStore.errorHandler = value;
		}
	}

	public Action<string> LogHandler
	{
		get
		{
			return TextFileStore.logHandler;
		}
		set
		{
			TextFileStore.logHandler = value;
		}
	}

	public string SubFolder
	{
		get
		{
			return TextFileStore.subFolder;
		}
		set
		{
			TextFileStore.subFolder = value;
		}
	}

	/// <summary>
	/// Skips the hash line, takes line two as the key and the rest as the value. It returns null
	/// when no file matches or reading fails, and any failure goes to ErrorHandler.
	/// </summary>
	public KeyValueEntry LoadRecord(string s)
	{
		this.LogHandler.Invoke(StringTable.Get(-417488075) + s);
		KeyValueEntry result = null;
		string path;
		if ((path = TextFileStore.FindFile(s)) != null)
		{
			try
			{
				FileStream fileStream = new FileStream(path, FileMode.Open);
				using (StreamReader streamReader = new StreamReader(fileStream))
				{
					streamReader.ReadLine();
					result = new KeyValueEntry
					{
						key = streamReader.ReadLine(),
						value = streamReader.ReadToEnd()
					};
				}
			}
			catch (Exception ex)
			{
				this.ErrorHandler.Invoke(StringTable.Get(-417488027), ex);
			}
		}
		this.LogHandler.Invoke(StringTable.Get(-417488039));
		return result;
	}

	/// <summary>
	/// The stored hash is null when no file exists yet, and a null result from fetch leaves the
	/// file untouched. The new file is named from the returned key plus a fixed suffix, not from
	/// name.
	/// </summary>
	public KeyValueEntry UpdateRecord(string source, string name, Func<string, string, KeyValueEntry> fetch)
	{
		this.LogHandler.Invoke(StringTable.Get(-417487739) + name);
		string hash = TextFileStore.ReadHash(name);
		KeyValueEntry file = null;
		try
		{
			file = fetch.Invoke(source, hash);
			if (file != null)
			{
				string path = FileUtil.JoinParts(new string[]
				{
					TextFileStore.GetFolder().FullName,
					file.key + StringTable.Get(-417528454)
				});
				string text = this.Serialize(file);
				// FileMode.CreateNew fails on an existing file, so the old one is deleted first.
				FileUtil.DeleteFileIfExists(path);
				using (FileStream fileStream = new FileStream(path, FileMode.CreateNew))
				{
					using (StreamWriter streamWriter = new StreamWriter(fileStream))
					{
						streamWriter.WriteLine(text);
						streamWriter.WriteLine(file.key);
						streamWriter.Write(file.value);
					}
				}
				this.LogHandler.Invoke(StringTable.Get(-417487622) + name + StringTable.Get(-417487660));
			}
			else
			{
				this.LogHandler.Invoke(StringTable.Get(-417487864) + name + StringTable.Get(-417487752));
			}
		}
		catch (Exception ex) when (ex is ApplicationContextBase.ServiceFaultException || ex is ApplicationContextBase.ApiException)
		{
			// Service and API faults are reported with their own message, and any other failure
			// with a general one.
			this.ErrorHandler.Invoke(StringTable.Get(-417487800), ex);
		}
		catch (Exception ex2)
		{
			this.ErrorHandler.Invoke(StringTable.Get(-417487426), ex2);
		}
		// The fetched entry is returned even if writing it failed.
		return file;
	}

	/// <summary>
	/// Returns the first line of the matching file, which is the stored hash, or null.
	/// </summary>
	private static string ReadHash(string s)
	{
		string text = TextFileStore.FindFile(s);
		if (text == null)
		{
			return null;
		}
		string result = null;
		try
		{
			FileStream fileStream = new FileStream(text, FileMode.Open);
			using (StreamReader streamReader = new StreamReader(fileStream))
			{
				result = streamReader.ReadLine();
			}
		}
		catch (Exception ex)
		{
			TextFileStore.errorHandler.Invoke(StringTable.Get(-417487470), ex);
		}
		return result;
	}

	/// <summary>
	/// Returns a hash of the value's text as encoded by a default StreamWriter, not a serialized
	/// form; a null entry gives null.
	/// </summary>
	public string Serialize(KeyValueEntry f)
	{
		if (f == null)
		{
			return null;
		}
		string result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (StreamWriter streamWriter = new StreamWriter(memoryStream))
			{
				streamWriter.Write(f.value);
				streamWriter.Flush();
				// Flushing pushes the text into the stream, and rewinding lets the hash read it
				// from the start.
				memoryStream.Position = 0L;
				string text = HashCalculator.ComputeHash(memoryStream);
				result = text;
			}
		}
		return result;
	}

	/// <summary>
	/// A null name picks the first file with a fixed prefix; otherwise the base name must equal s
	/// exactly. More than one match makes SingleOrDefault throw, which is reported and yields null.
	/// </summary>
	private static string FindFile(string s)
	{
		TextFileStore.NameMatcher matcher = new TextFileStore.NameMatcher();
		matcher.Name = s;
		FileInfo fileInfo = null;
		try
		{
			DirectoryInfo directoryInfo = TextFileStore.GetFolder();
			if (matcher.Name == null)
			{
				Func<FileInfo, bool> func = TextFileStore.PrefixFilter.CachedFilter ?? (TextFileStore.PrefixFilter.CachedFilter = new Func<FileInfo, bool>(TextFileStore.PrefixFilter.Instance.MatchesPrefix));
				fileInfo = directoryInfo.GetFiles().Where(func).FirstOrDefault<FileInfo>();
			}
			else
			{
				fileInfo = directoryInfo.GetFiles().Where(new Func<FileInfo, bool>(matcher.MatchesName)).SingleOrDefault<FileInfo>();
			}
		}
		catch (Exception ex)
		{
			TextFileStore.errorHandler.Invoke(StringTable.Get(-417488027), ex);
		}
		if (fileInfo != null)
		{
			return fileInfo.FullName;
		}
		return null;
	}

	/// <summary>
	/// The path is rebuilt on each call, so a SubFolder change applies to the next lookup.
	/// </summary>
	private static DirectoryInfo GetFolder()
	{
		return FileUtil.CreateFolder(FileUtil.JoinParts(new string[]
		{
			FileUtil.EnsureAppDataFolder(),
			StringTable.Get(-417487395),
			TextFileStore.subFolder
		}));
	}

	[Serializable]
	private sealed class PrefixFilter
	{
		/// <summary>
		/// The filter delegate is created on first use and then reused.
		/// </summary>
		public static Func<FileInfo, bool> CachedFilter;

		public static readonly TextFileStore.PrefixFilter Instance = new TextFileStore.PrefixFilter();

		internal bool MatchesPrefix(FileInfo fileInfo)
		{
			return fileInfo.Name.StartsWith(StringTable.Get(-417488093));
		}
	}

	private sealed class NameMatcher
	{
		public string Name;

		internal bool MatchesName(FileInfo f)
		{
			return Path.GetFileNameWithoutExtension(f.Name).Equals(this.Name);
		}
	}
}
