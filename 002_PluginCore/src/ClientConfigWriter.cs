/*
 * Writes the output of SchemaExporter.ExportTypes for ClientServiceType to fileName. A throwaway
 * instance is built only to read its ClientServiceNamespace, which becomes the TextSubstitutor
 * prefix, and a null directory falls back to the current working directory.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

[ComVisible(false)]
public abstract class ClientConfigWriter
{
    public static void WriteConfig<ClientServiceType>(string fileName, string wsdl, string directory) where ClientServiceType : ServiceClientBase, new()
    {
        var clientNamespace = Activator.CreateInstance<ClientServiceType>().ClientServiceNamespace;
        if (directory == null)
        {
            directory = Directory.GetCurrentDirectory();
        }

        var path = Path.Combine(directory, fileName);
        // Deleted first because FileMode.OpenOrCreate does not truncate, so shorter new output
        // would otherwise leave old bytes at the end.
        if (File.Exists(path)) File.Delete(path);

        Directory.CreateDirectory(directory);
        using (var fs = File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            var dtoType = typeof(ClientServiceType);
            var substitutor = new TextSubstitutor { Prefix = clientNamespace };
            SchemaExporter.ExportTypes(fs, dtoType, wsdl, substitutor, new ModelBuilder(), false);
            fs.Flush();
        }
    }
}
