/*
 * Implements the property-mapper RPC commands under the "DisciplineMapping" namespace by mapping
 * each call onto an UploadPage method: files from GetFiles, source properties from
 * GetSelectedItems, targets from MergeItems, and per-file values from GetSetting and GetList.
 */
using PluginCore.Upload.RPC.Models;
using PluginCore.RPC;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
	internal class PropertyMappingServiceCommands : CommandProvider, IPropertyMapper
	{
		private readonly UploadPage _instance;

		public override string CommandsNamespace => "DisciplineMapping";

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
			return _instance.GetSelectedItems();
		}

		public List<KeyValueIntString> GetPropertyMappingTargets()
		{
			return _instance.MergeItems();
		}

		public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges)
		{
			// The commit outcome reported to the caller is exactly the result of
			// ValidatePropertyChanges.
			return _instance.ValidatePropertyChanges(propertyChanges);
		}

		public string GetPropertyValueForFile(string fileGuid, int propertyId)
		{
			return _instance.GetSetting(fileGuid, propertyId);
		}

		public List<KeyValueIntString> GetPropertyValuesForFile(string fileGuid)
		{
			return _instance.GetList(fileGuid);
		}
	}
}
