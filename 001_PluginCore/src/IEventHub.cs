/*
 * Internal hub holding a replaceable error handler, message handler and log file path. It also
 * keeps credential pairs by key, created on demand by a caller-supplied factory in GetOrAddNode.
 */
using System;

internal interface IEventHub
{
    Action<string, Exception> GetErrorHandler();
    void SetErrorHandler(Action<string, Exception> handler);
    Action<string> GetMessageHandler();
    void SetMessageHandler(Action<string> handler);
    string GetLogFilePath();
    void SetLogFilePath(string path);
    CredentialPair FindNode(string key);
    CredentialPair GetOrAddNode(string key, string value, Func<string, string, CredentialPair> factory);
    string GetNodePath(CredentialPair node);
}
