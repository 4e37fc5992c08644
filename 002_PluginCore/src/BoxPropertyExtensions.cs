/*
 * Extension helpers for property records. AddUnique keeps a list free of entries that share a
 * PropertyDefinitionMasterID. The HasMasterDefinition overloads count any ID above zero as linked
 * to a master definition.
 */
using System.Collections.Generic;
using PluginCore.RPC;

internal static class BoxPropertyExtensions
{
	public static void AddUnique(this List<CAD_BoxProperty> list, CAD_BoxProperty candidate)
	{
		// The first entry with a given master ID wins, and later candidates with that ID, zero
		// included, are dropped.
		if (!list.Exists(p => p.PropertyDefinitionMasterID == candidate.PropertyDefinitionMasterID))
			list.Add(candidate);
	}

	public static bool HasMasterDefinition(this CAD_BoxProperty property)
	{
		return property.PropertyDefinitionMasterID > 0;
	}

	public static bool HasMasterDefinition(this PririLorProperty property)
	{
		return property.PropertyDefinitionMasterID > 0;
	}

	public static bool HasMasterDefinition(this FileUploadPolicy policy)
	{
		return policy.GetPropertyDefinitionId() > 0;
	}
}
