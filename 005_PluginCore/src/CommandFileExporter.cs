/*
 * Generates a schema file for a command module type. It creates an instance of the type only to
 * read its namespace, recreates the target file under the given directory or the current one, and
 * passes the open stream to SchemaWriter together with a tag replacer built from that namespace.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

[ComVisible(false)]
public abstract class CommandFileExporter
{
    public static void ExportCommands<CommandsType>(string fileName, string schemaName, string directory)
        where CommandsType : CommandModuleBase, new()
    {
        string commandsNamespace = Activator.CreateInstance<CommandsType>().CommandsNamespace;
        if (directory == null)
        {
            directory = Directory.GetCurrentDirectory();
        }

        string path = Path.Combine(directory, fileName);
        // The file is deleted first because OpenOrCreate keeps an existing file's length, so a
        // shorter schema would otherwise leave old bytes after the new content.
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        Directory.CreateDirectory(directory);
        using (FileStream stream = File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            TagReplacer replacer = new TagReplacer();
            replacer.closeTag = commandsNamespace;
            replacer.isTrimmed = true;
            SchemaWriter.WriteSchema(stream, typeof(CommandsType), schemaName, replacer, new ClassGeneratorFactory(), true);
            stream.Flush();
        }
    }
}
