/*
 * Generates source files for a command module or client service type by exporting the type into a
 * zip archive and then unpacking that archive into an output directory. Each public entry point
 * creates an instance only to read its namespace, then calls GenerateFiles with its own resolver.
 * The commands namespace goes into the substitutor's Suffix and the client namespace into its
 * Prefix. A small extension also converts a SharpFont vector to a Double2.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

[ComVisible(false)]
public static class ZipCodeGenerator
{
    public static void GenerateCommands<CommandsType>(string fileName, string outputDirectory) where CommandsType : CommandModuleBase, new()
    {
        CommandsType instance = new CommandsType();
        GenerateFiles<CommandsType>(fileName, new DocumentBuilder(), outputDirectory, instance.CommandsNamespace, null);
    }
    public static void GenerateClientService<ClientServiceType>(string fileName, string outputDirectory) where ClientServiceType : ServiceClientBase, new()
    {
        ClientServiceType instance = new ClientServiceType();
        GenerateFiles<ClientServiceType>(fileName, new ModelBuilder(), outputDirectory, null, instance.ClientServiceNamespace);
    }

    private static void GenerateFiles<TypeToGenerate>(string fileName, IResolver resolver,
        string outputDirectory, string commandNamespaceOverride, string clientNamespaceOverride)
    {
        // The archive is staged in a subfolder of the current directory, not in outputDirectory.
        // Any archive left under the same file name is deleted first, so the export starts from an
        // empty file.
        string outputZippedDirectory = Path.Combine(Directory.GetCurrentDirectory(), StringResolver.Decode(344128032));
        Directory.CreateDirectory(outputZippedDirectory);
        string outputZippedFile = Path.Combine(outputZippedDirectory, fileName + StringResolver.Decode(344128081));
        if (File.Exists(outputZippedFile))
        {
            File.Delete(outputZippedFile);
        }
        if (outputDirectory == null)
        {
            outputDirectory = Directory.GetCurrentDirectory();
        }
        Directory.CreateDirectory(outputDirectory);

        using (var zippedStream = File.Open(outputZippedFile, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            Type type = typeof(TypeToGenerate);
            string headerFileName = fileName;
            var options = new TextSubstitutor();
            options.Prefix = clientNamespaceOverride;
            options.Suffix = commandNamespaceOverride;
            options.IsLocked = true;
            SchemaExporter.ExportTypes(zippedStream, type, headerFileName, options, resolver, true);
            // The using block closes the stream before ZipFile.OpenRead reopens the same file, so
            // export and extraction must stay in this order.
            zippedStream.Flush();
        }
        using (ZipArchive archive = ZipFile.OpenRead(outputZippedFile))
        foreach (ZipArchiveEntry entry in archive.Entries)
        {

            // Each entry keeps its relative path under outputDirectory, and existing files are
            // overwritten.
            string outputFile = Path.Combine(outputDirectory, entry.FullName);
            //Ensure the directory exists
            Directory.CreateDirectory(Path.GetDirectoryName(outputFile));
            entry.ExtractToFile(outputFile, true);
        }
    }
}

internal static class VectorExtensions
{
    public static Double2 ToDoubleVector(this SharpFont.FTVector ftVector)
    {
        return new Double2(ftVector.X.ToDouble(), ftVector.Y.ToDouble());
    }
}
