/*
 * Writes an XML export of a command module type to a file. A throwaway instance of the type
 * supplies its CommandsNamespace. That value becomes the locked Suffix of a TextSubstitutor, and
 * SchemaExporter writes the type's schema into a freshly recreated file.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public abstract class CommandsExporter
{
	public static void ExportCommands<CommandsType>(string relativePathXMLFile, string xPathExLayoutConfig, string workingDirectory)
		where CommandsType : CommandModuleBase, new()
	{
		string assemblyName = new CommandsType().CommandsNamespace;
		if (workingDirectory == null)
		{
			workingDirectory = System.IO.Directory.GetCurrentDirectory();
		}
		string fileName = System.IO.Path.Combine(workingDirectory, relativePathXMLFile);

		if (System.IO.File.Exists(fileName))
		{
			// Deleting first matters because FileMode.OpenOrCreate does not truncate, so a shorter
			// new export would otherwise keep trailing bytes of the old file.
			System.IO.File.Delete(fileName);
		}

		System.IO.Directory.CreateDirectory(workingDirectory);
		using (System.IO.FileStream fileStream = System.IO.File.Open(fileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite))
		{

			var iwd = new TextSubstitutor()
			{
				Suffix = assemblyName,
				IsLocked = true
			};

			SchemaExporter.ExportTypes(fileStream, typeof(CommandsType), xPathExLayoutConfig, iwd, new DocumentBuilder(), true);

			fileStream.Flush();
		}
	}
}
