/*
 * Adapts an UploadPage to the property-mapping commands by forwarding each call to a differently
 * named page method and returning its result unchanged. No state is held besides the page
 * reference.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.Commands;

internal class PropertyMappingServiceCommands : CommandSource, IPropertyMappingCommands
{
	private readonly UploadPage _instance;

	public override string CommandsNamespace => string.Empty;

	internal PropertyMappingServiceCommands(UploadPage instance)
	{
		_instance = instance;
	}

	public List<PluginWeb_File> GetMappingFiles()
	{
		return _instance.GetFiles();
	}

	public List<KeyValueIntString> GetSourceProperties()
	{
		return _instance.GetPropertyItems();
	}

	public List<KeyValueIntString> GetPropertyMappingTargets()
	{
		return _instance.GetMergedItems();
	}

	/// <summary>
	/// The boolean returned here is whatever the page's ValidateChanges returns for these changes.
	/// </summary>
	public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges)
	{
		return _instance.ValidateChanges(propertyChanges);
	}

	public string GetPropertyValueForFile(string fileGuid, int propertyId)
	{
		// Reads a single value through ReadSetting, using the file guid and the property id.
		return _instance.ReadSetting(fileGuid, propertyId);
	}

	public List<KeyValueIntString> GetPropertyValuesForFile(string fileGuid)
	{
		return _instance.GetPropertyList(fileGuid);
	}
}
