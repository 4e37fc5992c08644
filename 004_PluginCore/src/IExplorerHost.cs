/*
 * Contract for a host that exposes replaceable error and info callbacks and keeps a current path.
 * It also creates or looks up KeyValueEntry nodes and reports each node's path.
 */
using System;

internal interface IExplorerHost
{
    Action<string, Exception> GetErrorHandler();

    void SetErrorHandler(Action<string, Exception> handler);

    Action<string> GetInfoHandler();

    void SetInfoHandler(Action<string> handler);

    string GetCurrentPath();

    void SetCurrentPath(string path);

    KeyValueEntry CreateNode(string name);

    KeyValueEntry FindOrCreateNode(string key, string value, Func<string, string, KeyValueEntry> factory);

    string GetNodePath(KeyValueEntry node);
}
