using System.Collections.Generic;

/// <summary>
/// The upload page's columns (FileUploadHandler's upload options): the default ones, then the
/// model-view dropdown (-997) that each model, IFC and drawing file picks its view or viewport
/// from, and the level column (-995) that reads that pick.
/// </summary>
internal sealed class DefaultViewModel : PluginRegistry
{
	public DefaultViewModel()
	{
		GetItems().AddRange(new List<FileUploadPolicy> { new FileAssetTypeProperty(), new CommonStrings() });
	}
}
