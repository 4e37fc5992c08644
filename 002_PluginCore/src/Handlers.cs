/*
 * Sends settings-catalog errors and log messages to the error logger, then initializes the catalog
 * with a lookup that turns binder key-value results into text pairs.
 */
using System;
using PluginCore.RPC;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

internal static class Handlers
{
    public static void RegisterHandlers(string path, TypeNameBinder model, bool force)
    {
        Action<string, Exception> onError = (id, error) => ErrorLogger.GetInstance().Log(id, error, false, false);
        Action<string> onLog = app => { ErrorLogger.GetInstance().Log(app, null, false, false); };

        SettingsCatalog.SetErrorHandler(onError);
        SettingsCatalog.SetLogHandler(onLog);

        // The catalog's first argument is ignored; only the second is looked up in the binder.
        var mapping = new Func<string, string, TextPair>((key, value) => toDolphinDto(model.GetKeyValue(value)));

        SettingsCatalog.Initialize(path, string.Empty, StringResolver.Decode(344133834), mapping, force);
    }

    private static TextPair toDolphinDto(KeyValueStringString x)
    {
        if (x != null)
        {
            return new TextPair
            {
                First = x.Key,
                Second = x.Value,
            };
        }

        // A missing binder entry gives null rather than an empty pair.
        return null;
    }
}
