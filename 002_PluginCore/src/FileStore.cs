/*
 * Caches text pairs as files in a folder under the application data folder, each named by its key
 * plus ".json.gz" and holding a hash line, a key line and then the value. GetOrCreateCredential
 * reads the prior hash for a uri, passes it to the supplied callback and rewrites the file when
 * the callback returns a pair. FindCredential reads the key and value back. The loggers and folder
 * name are static, so every instance shares them. The loggers are called without null checks, so
 * they must be set before any lookup.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class FileStore : ICredentialStore
{
    /// <summary>
    /// Static, so setting it through one instance changes it for all.
    /// </summary>
    static Action<string, Exception> _errorLogger = null;
    static Action<string> _infoLogger = null;
    /// <summary>
    /// Used as the last folder segment, so changing it points later calls at a different cache
    /// folder.
    /// </summary>
    static string _cacheFolderName = string.Empty;

    public Action<string, Exception> GetErrorHandler()
    {
        return _errorLogger;
    }

    public void SetErrorHandler(Action<string, Exception> value)
    {
        _errorLogger = value;
    }

    public Action<string> GetLogHandler()
    {
        return _infoLogger;
    }

    public void SetLogHandler(Action<string> value)
    {
        _infoLogger = value;
    }

    public string GetCurrentKey()
    {
        return _cacheFolderName;
    }

    public void SetCurrentKey(string value)
    {
        _cacheFolderName = value;
    }

    public TextPair FindCredential(string uri)
    {
        _infoLogger("IFC uri:" + uri);
        TextPair ifc = null;
        // Null when no file matches or the folder lookup failed; in that case nothing is read and
        // null is returned.
        var _file_path = LmvRelatedFile(uri);
        if (_file_path != null)
        {
            try
            {
                using (FileStream fromFile = new FileStream(_file_path, FileMode.Open))
                using (StreamReader sr = new StreamReader(fromFile))
                {
                    // The first line holds the stored hash and is read only to move past it, so
                    // First receives the key line.
                    var hashLine = sr.ReadLine();
                    ifc = new TextPair();
                    ifc.First = sr.ReadLine();
                    // The rest of the file becomes the value, line breaks included.
                    ifc.Second = sr.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                _errorLogger("Process Canche failed.", ex);
            }
        }
        _infoLogger("IFC read completed.");
        return ifc;
    }

    public TextPair GetOrCreateCredential(string uri, string hash, Func<string, string, TextPair> generateIfcStreamCache)
    {
        _infoLogger("IFC hash:" + hash);
        // The previous hash is looked up by matching the cache file name to the passed uri, and
        // null means no cached entry exists.
        var prevHash = ReadIfcHash(uri);
        TextPair job = null;
        try
        {
            // The callback receives the previous hash, or null when no cache file exists; it
            // returns null when nothing needs caching.
            job = generateIfcStreamCache(uri, prevHash);
            if (job != null)
            {
                // The file is named after the job key, so the next lookup by that key finds it
                // through its name.
                string filepath = FileUtil.JoinParts(new string[] { LmvCacheFolder().FullName, job.First + ".json.gz" });
                // The stored hash covers only the value, through FormatCredential.
                string contentHash = FormatCredential(job);
                // The delete is needed first because FileMode.CreateNew throws when the file
                // already exists.
                FileUtil.DeleteFileIfExists(filepath);
                using (FileStream fs = new FileStream(filepath, FileMode.CreateNew))
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    // The line order here must match what FindCredential and ReadIfcHash read: hash, key,
                    // value.
                    sw.WriteLine(contentHash);
                    sw.WriteLine(job.First);
                    sw.WriteLine(job.Second);
                }
                _infoLogger("IFC parsed and cached:" + hash + " with hash:");
            }
            else
            {
                _infoLogger("No needs to parse and cache:" + hash + " with hash:");
            }
        }
        catch (Exception ex) when (ex is ApiClient.ApiTimeoutException || ex is ApiClient.ServiceFaultException)
        {
            _errorLogger("ParseRpcCacheStream failed.", ex);
        }
        catch (Exception ex)
        {
            _errorLogger("ParseRpcCacheStream failed.", ex);
        }
        return job;
    }

    static string ReadIfcHash(string uri)
    {
        var _file_path = LmvRelatedFile(uri);

        if (_file_path != null)
        {
            try
            {
                using (FileStream fromFile = new FileStream(_file_path, FileMode.Open))
                using (StreamReader sr = new StreamReader(fromFile))
                {
                    // Only the first line, the hash, is read.
                    return sr.ReadLine();
                }
            }
            catch (Exception ex)
            {
                _errorLogger("ReadIfcHash failed.", ex);
            }
        }
        return null;
    }

    public string FormatCredential(TextPair ifc)
    {
        if (ifc == null)
            return null;
        using (var ms = new MemoryStream())
        using (var sw = new StreamWriter(ms))
        {
            sw.Write(ifc.Second);
            sw.Flush();
            // Rewinding after the flush lets ComputeKey read the value's encoded bytes from the
            // start.
            ms.Position = 0;
            var hash = KeyHasher.ComputeKey(ms);
            return hash;
        }
    }

    private static string LmvRelatedFile(string _lmv_uri)
    {
        FileInfo file = null;

        try
        {
            var cacheFolder = LmvCacheFolder();
            // A null uri matches the first file whose name starts with a decoded prefix; otherwise
            // the name must equal the uri plus ".json.gz".
            if (_lmv_uri == null)
                file =
                    cacheFolder.GetFiles().Where(fi => fi.Name.StartsWith(StringResolver.Decode(344126621))).FirstOrDefault();
            else
            {
                file =
                    cacheFolder.GetFiles().Where(fi => fi.Name.Equals(_lmv_uri + ".json.gz"))
                    .SingleOrDefault();
            }
        }
        catch (Exception ex)
        {
            _errorLogger("Process Canche failed.", ex);
        }
        if (file == null)
            return null;
        return file.FullName;
    }

    static DirectoryInfo LmvCacheFolder()
    {
        // The folder is built on every call from the app data folder, a decoded segment and
        // _cacheFolderName.
        return FileUtil.CreateFolder(
            FileUtil.JoinParts(new string[] { FileUtil.EnsureAppDataFolder(), StringResolver.Decode(344126051), _cacheFolderName })
        );
    }
}
