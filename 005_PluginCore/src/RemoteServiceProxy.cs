/*
 * Wraps an ILookupSource and forwards each call to it. Callers get default settings, names, sheet
 * definitions, path building and lookup by key through this one object.
 */
using System.Collections.Generic;

internal sealed class RemoteServiceProxy
{
    private readonly ILookupSource _services;
    public RemoteServiceProxy(ILookupSource serv)
    {
        _services = serv;
    }
    public ILookupSource GetBackend()
    {
        return this._services;
    }
    public Point3D GetContext()
    {
        return this._services.GetDefaultSettings();
    }
    public string Resolve(string key, string resourceName)
    {
        // A null resource name is logged and yields null without reaching the backend; an empty
        // name is passed on.
        if (resourceName == null)
        {
            AppLogger.GetInstance().Log("Failed - Resource:[resourceName] to be null for key:" + key + StringTable.Get(-417570873), null, false, false);
            return null;
        }
        return this._services.BuildPath(key, resourceName);
    }
    public List<string> GetNames()
    {
        return this._services.GetNameList();
    }
    public List<ViewDefinition> GetItems()
    {
        return this._services.GetSheetList();
    }
    public IOService GetEntry(string appInfoName)
    {
        ILookupSource services = _services;
        string filename = appInfoName;
        return services.FindByKey(filename);
    }
}
