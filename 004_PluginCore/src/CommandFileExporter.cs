/*
 * Rebuilds a commands file for one command module type in the given directory, or in the current
 * directory when none is given. The commands are serialized as XML under the module's namespace
 * and marked enabled.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

[ComVisible(false)]
public abstract class CommandFileExporter
{
    public static void WriteCommandsFile<CommandsType>(String fileName, String defaultContent, String alternateDirectory) where CommandsType : CommandModuleBase, new()
    {
        // The type is created only to read its namespace, which is why the new() constraint is
        // required.
        String _qualifiedName = new CommandsType().CommandsNamespace;

        if (alternateDirectory == null)
        {
            alternateDirectory = Environment.CurrentDirectory;
        }

        String destPath = System.IO.Path.Combine(alternateDirectory, fileName);

        if (File.Exists(destPath))
        {
            // Deleting first means OpenOrCreate starts from an empty file, so no bytes are left
            // over from a longer old file.
            File.Delete(destPath);
        }

        System.IO.Directory.CreateDirectory(alternateDirectory);

        using (FileStream fileStream = File.Open(destPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            ConfigSerializer.InstallAllCommandsFromAssembly(fileStream, typeof(CommandsType), defaultContent, new ServiceConfig { Namespace = _qualifiedName, Enabled = true }, new XmlCommandItemsSerializer(), true);

            fileStream.Flush();
        }
    }
}
