using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

internal sealed class FileUtil
{
	public static string JoinParts(string[] source)
	{
		return System.IO.Path.Combine(source);
	}
	public static void DeleteFileIfExists(string fileName)
	{
		System.IO.FileInfo fileInfo = Microsoft.VisualBasic.FileIO.FileSystem.GetFileInfo(fileName);
		if (fileInfo.Exists)
		{
			fileInfo.Delete();
		}
	}
	public static string EnsureAppDataFolder()
	{
		string folderPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
		string text = JoinParts(new string[]{ folderPath, "Calbedex BIM Client", "pp" });
		if (!FolderExists(text))
		{
			CreateFolder(text);
		}
		return text;
	}
	static bool FolderExists(string path)
	{
		return System.IO.Directory.Exists(path);
	}
	public static System.IO.DirectoryInfo CreateFolder(string path)
	{
		return System.IO.Directory.CreateDirectory(path);
	}
}
