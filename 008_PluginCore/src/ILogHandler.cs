/*
 * Logging contract: get and set error and info callbacks and the log file path, and look up,
 * get-or-add and format name/value entries.
 */
using System;

internal interface ILogHandler
{
    Action<string, Exception> ErrorHandler();
    void SetErrorHandler(Action<string, Exception> handler);
    Action<string> InfoHandler();
    void SetInfoHandler(Action<string> handler);
    string GetLogFilePath();
    void SetLogFilePath(string path);
    NameValuePair GetEntry(string key);
    /// <summary>
    /// The factory maps the given key and value strings to a NameValuePair.
    /// </summary>
    NameValuePair GetOrAdd(string key, string value, Func<string, string, NameValuePair> factory);
    string FormatEntry(NameValuePair entry);
}
