/*
 * On construction, fills the holder with eight upload property providers in the fixed order
 * listed.
 */
using System.Collections.Generic;

internal class PluginRegistry : ResultListHolder
{
	public PluginRegistry()
	{
		SetItems(new List<FileUploadPolicy>
		{
			new CadBoxPropertyProvider(),
			new VersionPropertyProvider(),
			new BoxPropertyBuilder(),
			new FileDatePropertyProvider(),
			new FileTextProperty(),
			new PropertyProvider(),
			new CadBoxPropertyBuilder(),
			new IfcConfigProperty()
		});
	}
}
