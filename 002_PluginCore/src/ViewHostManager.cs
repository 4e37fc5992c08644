/*
 * Keeps ServiceWebView hosts in two maps, one keyed by load mode and one keyed by window type.
 * Hosts for a load mode are created once, on the UI thread through ThreadMarshal.SendSync, and get
 * further services afterwards through the Apply methods. Creating a typed host first disposes and
 * removes any host already stored for that type. Every host created here gets shared commands
 * backed by a ClientServiceHandler and a SessionCommands instance. Dispose disposes all hosts in
 * both maps and sets the maps to null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TalbeZa.SharedCommands;
using PluginCore.RPC.Commands;

/// <summary>
/// Keeps the web view hosts of the services, one per load mode and one per page type.
/// </summary>
[ComVisible(false)]
public sealed class ViewHostManager : IDisposable
{
    private Dictionary<ModalWindowManager.LoadMode, ServiceWebView> _hosts;
    private Dictionary<Type, ServiceWebView> _typedHosts;

    public ViewHostManager()
    {
        _hosts = new Dictionary<ModalWindowManager.LoadMode, ServiceWebView>();
        _typedHosts = new Dictionary<Type, ServiceWebView>();
    }

    private Action<string, Exception> GetErrorHandler()
    {
        // Each call builds a new delegate that forwards the message and exception to the
        // ErrorLogger singleton.
        return (message, exception) => ErrorLogger.GetInstance().Log(message, exception, false, true);
    }

    /// <summary>
    /// Creates the host for the given load mode on the UI thread.
    /// </summary>
    public void CreateHost(CadProgram tag, ModalWindowManager.LoadMode mode, string name)
    {
        // The duplicate check runs before the marshalled call, so a second CreateHost for the same
        // mode throws an ArgumentException instead of replacing the host.
        if (!_hosts.ContainsKey(mode))
        {
            ThreadMarshal.SendSync(() =>
            {
                ServiceWebView host = new ServiceWebView(tag, name, GetErrorHandler(), CadProgramRegistry.Initialized);
                WebViewSharedCommands sharedCommands = new WebViewSharedCommands { WebViewSharedCommandsBehaviour = new ClientServiceHandler() };
                host.RegisterService<WebViewSharedCommands>(sharedCommands);
                host.TryRegisterService<SessionCommands>(new SessionCommands());
                // The add happens inside the synchronous UI-thread call, so the host is in the map
                // once CreateHost returns.
                _hosts.Add(mode, host);
            }, null);
            return;
        }
        throw new ArgumentException(string.Format(StringResolver.Decode(344141716), mode));
    }

    public ServiceWebView GetHost(ModalWindowManager.LoadMode mode)
    {
        if (!_hosts.ContainsKey(mode))
        {
            throw new ArgumentException(string.Format(StringResolver.Decode(344141782), mode));
        }
        return _hosts[mode];
    }

    public void ApplyBehaviour<T>(ModalWindowManager.LoadMode mode, T behaviour) where T : CommandModuleBase
    {
        ServiceWebView host;
        if (!_hosts.TryGetValue(mode, out host))
        {
            throw new ArgumentException(string.Format(StringResolver.Decode(344141782), mode));
        }
        // RegisterService is used here, unlike ApplySessionCommands, which uses TryRegisterService
        // and does nothing when the mode has no host.
        host.RegisterService<T>(behaviour);
    }

    public void ApplySessionCommands(ModalWindowManager.LoadMode mode, SessionCommands commands)
    {
        ServiceWebView host;
        if (_hosts.TryGetValue(mode, out host))
        {
            host.TryRegisterService<SessionCommands>(commands);
        }
    }

    public void Dispose()
    {
        if (_hosts != null)
        {
            // The null-conditional call skips null entries, so one null value does not stop the
            // rest from being disposed.
            foreach (ServiceWebView host in _hosts.Values)
            {
                host?.Dispose();
            }
        }
        _hosts = null;
        if (_typedHosts != null)
        {
            foreach (ServiceWebView host in _typedHosts.Values)
            {
                host?.Dispose();
            }
        }
        _typedHosts = null;
    }

    public ServiceWebView FindHost<T>() where T : BoxUpload.WebViewWindowBase
    {
        ServiceWebView host;
        // TryGetValue leaves host null when the type has no entry, so callers receive null rather
        // than an exception.
        _typedHosts.TryGetValue(typeof(T), out host);
        return host;
    }

    public ServiceWebView CreateTypedHost<T>() where T : BoxUpload.WebViewWindowBase
    {
        Type key = typeof(T);
        // Any existing host for T is disposed before its replacement is built.
        RemoveHost<T>();
        // Typed hosts take the program info and user name from CadProgramRegistry rather than from
        // arguments.
        ServiceWebView host = new ServiceWebView(CadProgramRegistry.GetProgramInfo(), CadProgramRegistry.GetUserName(), GetErrorHandler(), CadProgramRegistry.Initialized);
        WebViewSharedCommands sharedCommands = new WebViewSharedCommands();
        sharedCommands.WebViewSharedCommandsBehaviour = new ClientServiceHandler();
        host.RegisterService<WebViewSharedCommands>(sharedCommands);
        host.TryRegisterService<SessionCommands>(new SessionCommands());
        // The indexer assignment is used instead of Add, so a key left by an earlier call is
        // overwritten rather than throwing.
        _typedHosts[key] = host;
        return _typedHosts[key];
    }

    public ServiceWebView CreateTypedHostWithExtras<T>(List<CommandModuleBase> modules) where T : BoxUpload.WebViewWindowBase
    {
        Type key = typeof(T);
        RemoveHost<T>();
        ServiceWebView host = new ServiceWebView(CadProgramRegistry.GetProgramInfo(), CadProgramRegistry.GetUserName(), GetErrorHandler(), CadProgramRegistry.Initialized);
        WebViewSharedCommands sharedCommands = new WebViewSharedCommands();
        sharedCommands.WebViewSharedCommandsBehaviour = new ClientServiceHandler();
        host.RegisterService<WebViewSharedCommands>(sharedCommands);
        host.TryRegisterService<SessionCommands>(new SessionCommands());
        // Each extra module is registered with CommandModuleBase as the type argument through
        // TryRegisterService. A null list throws when the loop starts.
        foreach (CommandModuleBase module in modules)
        {
            host.TryRegisterService<CommandModuleBase>(module);
        }
        _typedHosts[key] = host;
        return _typedHosts[key];
    }

    public void RemoveHost<T>() where T : BoxUpload.WebViewWindowBase
    {
        Type key = typeof(T);
        ServiceWebView host = FindHost<T>();
        // If no host is stored for T, this does nothing.
        if (host != null)
        {
            host.Dispose();
            _typedHosts.Remove(key);
        }
    }
}
