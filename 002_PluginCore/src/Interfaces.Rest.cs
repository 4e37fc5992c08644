using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autodesk.Revit.DB.Architecture;
using BoxUpload;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;


internal interface IContextProvider
{
    IStatusSource GetContext();
}

internal interface IResolver
{
    SourceCodeGenerator Resolve(TextSubstitutor substitutor, List<ItemGroup> groups, List<SettingsNode> settings, int depth);
}

/// <summary>
/// new hides GetState from IStatusSource and returns a typed T instead.
/// </summary>
internal interface ICursor<T> : IStatusSource, IResettable
{
    new T GetState();
}

internal interface IIterable<T> : IContextProvider
{
    /// <summary>
    /// Returns the custom ICursor, not IEnumerator, so foreach does not work on it directly.
    /// </summary>
    ICursor<T> GetEnumerator();
}
