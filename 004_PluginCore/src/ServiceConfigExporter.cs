using System;
using System.IO;

[System.Runtime.InteropServices.ComVisible(false)]
public abstract class ServiceConfigExporter
{
    /// <summary>
    /// Write the configuration of a client service to a file.
    /// </summary>
    /// <typeparam name="ClientServiceType">The Type of the client service.</typeparam>
    /// <param name="sAddressUri">The name of the file to write.</param>
    /// <param name="resultString">The text handed to the serializer.</param>
    /// <param name="sFileCreationLocation">The folder of the file; the current directory when null.</param>
    public static void SaveServiceConfig<ClientServiceType>(string sAddressUri, string resultString, string sFileCreationLocation)
        where ClientServiceType : ServiceClientBase, new()
    {
        string clientServiceNamespace = new ClientServiceType().ClientServiceNamespace;

        // A null folder falls back to the current directory, which is whatever the host process
        // has set at that moment.
        sFileCreationLocation = sFileCreationLocation ?? Directory.GetCurrentDirectory();

        // The file name is combined with the folder, so a rooted file name makes Path.Combine
        // ignore the folder.
        string sOutputFileName = Path.Combine(sFileCreationLocation, sAddressUri);

        // delete an existing file
        if (File.Exists(sOutputFileName))
            File.Delete(sOutputFileName);

        // The folder is created before opening, since File.Open does not create missing
        // directories.
        Directory.CreateDirectory(sFileCreationLocation);

        // Deleting any older file first means OpenOrCreate always starts empty, so shorter content
        // cannot leave old bytes at the end.
        using (var fs = File.Open(sOutputFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            var cs = typeof(ClientServiceType);
            var cv = new ServiceConfig() { Namespace = clientServiceNamespace };
            var options = new XmlCommandItemsSerializer();

            ConfigSerializer.InstallAllCommandsFromAssembly(fs, cs, resultString, cv, options, false);
            fs.Flush();
        }
    }
}
