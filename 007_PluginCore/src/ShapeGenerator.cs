/*
 * Generates source files for a command or client-service type. Generate writes an archive for the
 * type through ContractSerializer.jay into a file under a working subfolder of the current
 * directory, then unpacks every entry into the destination folder. GenerateCommands and
 * GenerateClientService create an instance only to read its namespace. They pass that namespace on
 * as the TagReplacer Suffix or Prefix respectively.
 */
using System;
using System.IO;
using System.IO.Compression;

[System.Runtime.InteropServices.ComVisible(false)]
public static class ShapeGenerator
{
	public static void GenerateCommands<CommandsType>(string fileName, string csDestinationLocation) where CommandsType : CommandSource, new()
	{
		CommandsType val = new CommandsType();
		Generate<CommandsType>(fileName, new CommandsGenerator(), csDestinationLocation, val.CommandsNamespace);
	}

	public static void GenerateClientService<ClientServiceType>(string fileName, string csDestinationLocation) where ClientServiceType : RpcClientBase, new()
	{
		ClientServiceType val = new ClientServiceType();
		Generate<ClientServiceType>(fileName, new ClientServiceGenerator(), csDestinationLocation, null, val.ClientServiceNamespace);
	}

	private static void Generate<TypeToGenerate>(string fileName, IExportProcessor ilLoader, string csDestinationLocation, string optionalCommandsNamespace = null, string optionalClientNamespace = null)
	{
		string text = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), ResourceDecoder.GetString(1125838395));
		System.IO.Directory.CreateDirectory(text);
		string text2 = System.IO.Path.Combine(text, fileName + ResourceDecoder.GetString(1125838380));
		// The old file is deleted first because OpenOrCreate below does not truncate, so leftover
		// bytes from a longer earlier archive would otherwise remain.
		if (System.IO.File.Exists(text2))
		{
			System.IO.File.Delete(text2);
		}
		// A null destination means the current directory.
		if (csDestinationLocation == null)
		{
			csDestinationLocation = System.IO.Directory.GetCurrentDirectory();
		}
		System.IO.Directory.CreateDirectory(csDestinationLocation);
		using (FileStream fileStream = System.IO.File.Open(text2, FileMode.OpenOrCreate, FileAccess.ReadWrite))
		{
			FileStream destinationStream = fileStream;
			Type typeToGenerate = typeof(TypeToGenerate);
			string text3 = fileName;
			TagReplacer tagReplacer = new TagReplacer();
			tagReplacer.Suffix = optionalCommandsNamespace;
			tagReplacer.Prefix = optionalClientNamespace;
			tagReplacer.IsRequired = true;
			ContractSerializer.jay(destinationStream, typeToGenerate, text3, tagReplacer, ilLoader, true);
			// The using block closes the stream before ZipFile.OpenRead reopens the same file.
			fileStream.Flush();
		}
		using (ZipArchive archive = ZipFile.OpenRead(text2))
		foreach (ZipArchiveEntry entry in archive.Entries)
		{
			// FullName may include subfolders, so each entry's directory is created first, and
			// existing files are overwritten.
			string text4 = System.IO.Path.Combine(csDestinationLocation, entry.FullName);
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(text4));
			ZipFileExtensions.ExtractToFile(entry, text4, overwrite: true);
		}
	}
}
