using System;

internal interface ILogSink
{
    Action<string, Exception> GetErrorLogger();
    void SetErrorLogger(Action<string, Exception> logger);
    Action<string> GetInfoLogger();
    void SetInfoLogger(Action<string> logger);
    string GetLogFilePath();
    void SetLogFilePath(string path);
    StringPair GetPair(string key);
    /// <summary>
    /// factory is used to build the pair when the key is absent; whether it runs when the key is
    /// already present depends on the implementation.
    /// </summary>
    StringPair GetOrAddPair(string key, string value, System.Func<string, string, StringPair> factory);
    string FormatPair(StringPair pair);
}
