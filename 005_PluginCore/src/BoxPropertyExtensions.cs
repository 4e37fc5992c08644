using System.Collections.Generic;
using PluginCore.RPC;

/// <summary>
/// Extension methods for box properties.
/// </summary>
static class BoxPropertyExtensions
{
    public static void AddIfMissing(this List<PluginCore.RPC.CAD_BoxProperty> a, PluginCore.RPC.CAD_BoxProperty cad)
    {
        // Compares only PropertyDefinitionMasterID, so a second property with the same master ID
        // is dropped even if its other fields differ.
        if (!a.Exists(x => x.PropertyDefinitionMasterID == cad.PropertyDefinitionMasterID))
            a.Add(cad);
    }

    /// <summary>
    /// Determines whether this property has a positive master ID.
    /// </summary>
    /// <param name="a"></param>
    /// <returns></returns>
    public static bool HasMasterId(this PririLorProperty a)
    {
        // Zero and negative IDs both count as having no master ID.
        return a.PropertyDefinitionMasterID > 0;
    }

    /// <summary>
    /// Determines whether this property has a positive master ID.
    /// </summary>
    /// <param name="a"></param>
    /// <returns></returns>
    public static bool HasMasterId(this PluginCore.RPC.CAD_BoxProperty a)
    {
        return a.PropertyDefinitionMasterID > 0;
    }

    /// <summary>
    /// Determines whether this property definition has a positive master ID.
    /// </summary>
    /// <param name="a"></param>
    /// <returns></returns>
    public static bool HasMasterId(this BasePropertyDefinition a)
    {
        return a.__n1ac329a78131d53bc6379fd1() > 0;
    }
}
